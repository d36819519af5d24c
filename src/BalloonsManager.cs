/*
 * Spawns a wave of balloons from one randomly chosen sprite set, scattered just off one edge of a
 * background, and moves them each frame up or down at a fixed speed. While the primary button is
 * held, the balloon under the pointer is popped with a random sound and a particle effect. Once no
 * active balloon remains within the camera's vertical range, updates stop and the registered
 * listener is told the wave is finished. initBalloons must run to start a wave, and setListener
 * must be called first because finishing calls the listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BalloonSet {
    public Sprite[] balloons;
    /// <summary>
    /// Chooses the direction for the whole wave: true spawns balloons below the background and
    /// flies them up, false spawns them above and flies them down.
    /// </summary>
    public bool moveUp = true;
}
public class BalloonsManager : MonoBehaviour
{
    [SerializeField]
    private int _numberOfBalloons;

    [SerializeField]
    private float _balloonSpeed;

    [SerializeField]
    private AudioClip[] _popSounds;

    [SerializeField]
    private BalloonSet[] _balloonSets;

    [SerializeField]
    private GameObject _background;
    [SerializeField]
    private GameObject _fxPrefab;

    [SerializeField]
    private GameObject m_balloonPrefab;
    public float m_balloonScale = 0.6f;

    private IBalloonEventsListener _listener;

    private GameObject[] _balloons;

    private int _currentSetIndex;

    private bool _isActive;
    /// <summary>
    /// Signed vertical multiplier of 1 or -1, set from the chosen set's moveUp in initBalloons.
    /// </summary>
    private int _direction = UP;
    private const int UP = 1;

    /// <summary>
    /// Only the Y extent is read, for the off-screen test in Update.
    /// </summary>
    private Bounds _cameraBounds;

    /// <summary>
    /// Taken from the first balloon ever created and kept across later waves, because it is only
    /// assigned while still zero.
    /// </summary>
    private float _balloonImageHeight;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start() {
        float cameraHeight = Camera.main.orthographicSize * 2;
        // The bounds are centred on the world origin and span twice the orthographic size
        // vertically, e.g. size 5 gives Y from -5 to 5. The camera position is not used.
        _cameraBounds = new Bounds(Vector3.zero, new Vector3(1, cameraHeight, 1f));
    }

    private bool _touchDown;

    // Update is called once per frame
    void Update()
    {
        if (_isActive) {
            bool ballonsOnScreen = false;
            for (int i = 0; i < _balloons.Length; i++) {
                GameObject balloon = _balloons[i];
                // Every balloon moves, including popped (inactive) ones, but only active balloons
                // count toward keeping the wave alive.
                float balloonY = balloon.transform.position.y + _direction * _balloonSpeed * Time.deltaTime;
                balloon.transform.position = new Vector3(balloon.transform.position.x, balloonY);
                if (balloon.activeSelf) {
                    if (_direction == UP) {
                        // A rising balloon still counts until it is one image height past the top
                        // edge, e.g. with top 5 and height 1.2 it counts until Y reaches 6.2.
                        if (balloonY < _cameraBounds.max.y + _balloonImageHeight) {
                            ballonsOnScreen = true;
                        }
                    }
                    else {
                        if (balloonY > _cameraBounds.min.y - _balloonImageHeight) {
                            ballonsOnScreen = true;
                        }
                    }
                    
                }
            }

            // Also true once every balloon is popped, so popping them all ends the wave just as
            // flying off screen does.
            if (!ballonsOnScreen) {
                _isActive = false;
                _listener.onBalloonsFinished();
            }
            if (Input.GetMouseButtonDown(0)) {
                _touchDown = true;
            }
            else if (Input.GetMouseButtonUp(0)) {
                _touchDown = false;
            }

            // The flag stays set while the button is held, so dragging across balloons pops each
            // one the pointer passes over.
            if (_touchDown) {
                Vector3 mouseInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A zero-direction ray only tests colliders that overlap the point itself.
                RaycastHit2D hit = Physics2D.Raycast(mouseInWorld, Vector2.zero);
                if (hit.collider != null) {
                    // The tag is placed on the prefab's first child in initBalloons, so hits on
                    // other colliders are ignored.
                    if (hit.collider.tag.Equals("balloon")) {
                        popBalloon(hit.collider.gameObject);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Creates a new "Balloons" parent object on every call.
    /// </summary>
    public void initBalloons() {
        _currentSetIndex = randomBalloonSet();
        _balloons = new GameObject[_numberOfBalloons];
        bool moveUp = _balloonSets[_currentSetIndex].moveUp;

        SpriteRenderer background = _background.GetComponent<SpriteRenderer>();
        float initialXBounds = background.bounds.min.x;
        float finalXBounds = background.bounds.max.x;
        float initialYBounds = background.bounds.min.y;
        float finalYBounds = background.bounds.max.y;

        GameObject parentObj = new GameObject("Balloons");

        for (int i=0; i< _numberOfBalloons;i++){
            //Create a balloon
            GameObject balloonObject = Instantiate(m_balloonPrefab, parentObj.transform);
            balloonObject.name = "Balloon-" + i;
            // The prefab's first child carries the sprite, collider and tag, and popping
            // deactivates its parent instance.
            Transform balloon = balloonObject.transform.GetChild(0);
            balloon.tag = "balloon";
            SpriteRenderer spriteRenderer =  balloon.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = selectRandomBalloonSprite();
            spriteRenderer.sortingOrder = 10;

           
            float balloonWidth = spriteRenderer.bounds.size.x;
            float balloonHeight = spriteRenderer.bounds.size.y;
            BoxCollider2D balloonCollider =  balloon.GetComponent<BoxCollider2D>();
            // The collider is sized from the sprite bounds before the child's scale is set to
            // m_balloonScale on the next line.
            balloonCollider.size = new Vector2(balloonWidth, balloonHeight);
            balloon.transform.localScale = new Vector2(m_balloonScale, m_balloonScale);
            float balloonOffset = spriteRenderer.bounds.size.x / 2;

            // Rising balloons start between five balloon heights below the background's bottom
            // edge and the edge itself; falling ones start mirrored above the top edge. For
            // example, with bottom -5 and height 1 the start Y falls between -10 and -5.
            float initialYPos = (moveUp ? initialYBounds - 5 * spriteRenderer.bounds.size.y : finalYBounds + 5 * spriteRenderer.bounds.size.y);
            float finalYPos = (moveUp ? initialYBounds : finalYBounds);

            // The range is inset by half the balloon's width on each side so the whole balloon
            // stays within the background horizontally.
            float balloonX = UnityEngine.Random.Range(initialXBounds + balloonOffset, finalXBounds - balloonOffset);
            float balloonY = UnityEngine.Random.Range(initialYPos, finalYPos);

            balloonObject.transform.position = new Vector2(balloonX, balloonY);
            _balloons[i] = balloonObject;

            if (_balloonImageHeight == 0) {
                _balloonImageHeight = spriteRenderer.bounds.size.y;
            }
        }
        _isActive = true;

        _direction = moveUp ? UP : -1;
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so this returns a valid index whenever at
    /// least one set exists.
    /// </summary>
    private int randomBalloonSet() {
        return UnityEngine.Random.Range(0, _balloonSets.Length);
    }

    private Sprite selectRandomBalloonSprite() {
        Sprite[] sprites = _balloonSets[_currentSetIndex].balloons;
        // A set needs at least one sprite; a set with exactly one sprite always returns it.
        if (sprites.Length <= 1) {
            return sprites[0];
        }
        int index = UnityEngine.Random.Range(0, sprites.Length);
        return sprites[index];
    }

    public void setListener(IBalloonEventsListener listener) {
        _listener = listener;
    }

    private void popBalloon(GameObject source) {
        // The hit collider belongs to the child, so the parent instance is hidden, which removes
        // the balloon from the on-screen count.
        source.transform.parent.gameObject.SetActive(false);
        var soundIndex = Random.Range(0, _popSounds.Length);
        AudioManager.PlayOneShot(_popSounds[soundIndex]);
        StartCoroutine(showFX(source.transform.position));
    }

    /// <summary>
    /// Keeps the prefab's own Z, turns off looping, and destroys the effect after one particle
    /// lifetime read as a constant.
    /// </summary>
    private IEnumerator showFX(Vector3 pos) {
        GameObject fx = Instantiate(_fxPrefab);
        fx.transform.position = new Vector3(pos.x, pos.y, fx.transform.position.z);
        ParticleSystem ps = fx.GetComponent<ParticleSystem>();
        var main = ps.main;
        main.loop = false;
        yield return new WaitForSeconds(main.startLifetime.constant);
        Destroy(fx);
    }
}
