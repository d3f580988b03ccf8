/*
 * Drives a scrolling altitude ladder. At start, item i sits at y = i and is labelled i*100. Each
 * frame the target rises by the frame time, the shown value eases toward it and the panel shifts
 * down by that value. Items are recycled from one end of the list to the other, so a fixed set of
 * labels covers an unbounded range.
 */
using System.Collections.Generic;
using UnityEngine;

public class AltitudeTest : MonoBehaviour
{

    public List<LaderItem> values;

    public UnityEngine.UI.Text currentValueText;

    public RectTransform panelTrans;
    public float targetValue;
    public float currentValue;
    float previousValue;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < values.Count; i++)
        {
            values[i].itemValue = i;
            values[i].rectTrans.anchoredPosition = new Vector2(0.045f, i);
            values[i].text.text = "- " + (i * 100);
        }
    }

    // Update is called once per frame
    void Update()
    {
        targetValue += Time.deltaTime;
        // Closes 20% of the remaining gap each frame: current 0 and target 1 give 0.2, then 0.36.
        currentValue = Mathf.Lerp(currentValue, targetValue, 0.2f);
        panelTrans.anchoredPosition = new Vector2(0, -currentValue);

        currentValueText.text = ((int)(currentValue * 100)) + "";

        // The lowest item has fallen more than 3 below the current value, so it moves to one above
        // the top. With items 0 to 9 and a current value of 3.5, item 0 becomes 10, labelled "-
        // 1000".
        if (values[0].itemValue < (currentValue - 3))
        {
            var item = values[0];
            item.itemValue = values[values.Count - 1].rectTrans.anchoredPosition.y + 1;
            item.text.text = "- " + ((int)item.itemValue * 100);
            item.rectTrans.anchoredPosition = new Vector2(0.045f, item.itemValue);

            values.RemoveAt(0);
            values.Add(item);


        }

        // Mirror case: the top item is more than 2 above the current value, so it moves to one
        // below the lowest item, keeping the list sorted by y.
        if (values[values.Count - 1].itemValue > (currentValue + 2))
        {
            var item = values[values.Count - 1];
            item.itemValue = values[0].rectTrans.anchoredPosition.y - 1;
            item.text.text = "- " + ((int)item.itemValue * 100);
            item.rectTrans.anchoredPosition = new Vector2(0.045f, item.itemValue);

            values.RemoveAt(values.Count - 1);
            values.Insert(0, item);


        }
        previousValue = currentValue;
    }
}
