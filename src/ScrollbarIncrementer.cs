/*
 * Steps a scrollbar through the Grid's children as evenly spaced values from 0 to 1 and saves the
 * chosen index as the background order. With n children each step is 1/(n-1); e.g. five children
 * give steps of 0.25, and order 2 maps to 0.5 and back.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ScrollbarIncrementer : MonoBehaviour
{
    public Scrollbar Target;

    public Button nextButton;

    public Button prevButton;

    public GameObject Grid;

    public AudioClip click;

    private void Start()
    {

        this.Target.value = ConvertOrder2Value(PlayConfig.instance.BackgroundOrder);

        // The previous button is disabled at the first position and the next button at the last;
        // SaveBackground2Config applies the same rule again.
        if (this.Target.value == 0f)
        {
            this.prevButton.interactable = false;
        }else if (this.Target.value == 1f)
        {
            this.nextButton.interactable = false;
        }
    }

    public void Increment()
    {
        this.Target.value += 1f / (Grid.transform.childCount - 1);
        SoundManager.instance.PlaySingle(this.click);
    }

    public void Decrement()
    {
        this.Target.value -= 1f / (Grid.transform.childCount - 1);
        SoundManager.instance.PlaySingle(this.click);
    }

    private int ConvertValue2Order(float value)
    {
        int totalSize = Grid.transform.childCount - 1;

        // Rounds, so float error just below an exact step, such as 1.999, still gives 2.
        return Mathf.RoundToInt(value * totalSize);
    }

    private float ConvertOrder2Value(int order)
    {
        int totalSize = Grid.transform.childCount - 1;

        return (float)order / totalSize;
    }

    public void SaveBackground2Config()
    {
        
            PlayConfig.instance.BackgroundOrder = this.ConvertValue2Order(this.Target.value);

            // Both buttons are enabled first, so leaving an end turns back on the button it had
            // disabled.
            this.prevButton.interactable = true;
            this.nextButton.interactable = true;


            if (this.Target.value == 0f)
            {
                this.prevButton.interactable = false;
            }else if (this.Target.value == 1f)
            {
                this.nextButton.interactable = false;
            }
        
    }
}
