// Stand-in for UnityEngine.EventSystems (Unity is not here): the UI base class and an EventSystem whose pointer
// test answers what the host says (Engine.PointerOverUI).
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>Exists even when no scene object carries an EventSystem.</summary>
        public static EventSystem current { get; set; } = new EventSystem();

        public bool IsPointerOverGameObject()
        {
            return Engine.PointerOverUI;
        }

        public bool IsPointerOverGameObject(int _pointerId)
        {
            return Engine.PointerOverUI;
        }
    }
}
