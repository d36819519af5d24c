/*
 * Forwards Unity's mouse callbacks on this object's collider to one IMouseEventsListener,
 * converting drags to world positions at the object's depth.
 */
using UnityEngine;


public interface IMouseEventsListener{
    void OnMouseUp(GameObject source);
    void OnMouseDown(GameObject source);
    void OnMouseDrag(Vector3 pos, GameObject source);
}

public class MouseEventsEmitter : MonoBehaviour
{
    private IMouseEventsListener _listener;

    void OnMouseDrag()
    {
        // Using the object's screen-space depth keeps the dragged point on the object's current
        // plane.
        float distance_to_screen = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
        Vector3 pos_move = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance_to_screen));
        if(_listener!=null){
            _listener.OnMouseDrag(pos_move, gameObject);
        }
    }

    void OnMouseUp()
    {
        if(_listener!=null){
            _listener.OnMouseUp(gameObject);
        }
    }

    void OnMouseDown()
    {
        if(_listener!=null){
            _listener.OnMouseDown(gameObject);
        }
    }

    public void AddListener(IMouseEventsListener listener){
        // Replaces any earlier listener; only one is held.
        _listener = listener;
    }
}
