namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// RequireComponent makes Unity add the layout group, size fitter and toggle group whenever
    /// this component is added, and blocks their removal while it is present.
    /// </summary>
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour {

        /// <summary>
        /// Instant switches the panel immediately. Tween animates over transitionDuration.
        /// </summary>
        public enum Transition
        {
            Instant,
            Tween
        }


        [SerializeField]
        private Transition m_Transition;

        [SerializeField]
        private float m_TransitionDuration = 0.3f;
        
        /// <summary>
        /// The type of transition that will be applied to the panel gameobject when activated / deactivated
        /// </summary>
        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        /// <summary>
        /// Duration in seconds that the transition to activate / deactivate will take
        /// </summary>
        public float transitionDuration
        {
            get { return m_TransitionDuration; }
            set { m_TransitionDuration = value; }
        }
    }
}
