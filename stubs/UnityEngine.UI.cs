// Stand-in for Unity's UI controls: only the members that src/ and example/ call. Clicks come from
// the example, which asks a control whether it is interactable.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Scrollbar : Selectable
    {
        float position;

        public float value
        {
            get { return position; }
            set { position = System.Math.Min(System.Math.Max(value, 0f), 1f); }
        }
    }
}
