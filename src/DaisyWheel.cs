/*
 * Runs a gamepad text-entry wheel that appends chosen characters to a diary input field. Start
 * colours each petal col1 and labels its first four children with consecutive characters of
 * letters. While writing with a gamepad, Update slides the holder into view and picks a petal from
 * the stick direction. It highlights that petal and maps four face buttons to the petal's four
 * characters. Otherwise the holder slides out of view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DaisyWheel : MonoBehaviour
{
    public List<Transform> petals;
    public Color col1;
    public Color col2;

    private List<Image> petalImages = new List<Image>();
    /// <summary>
    /// Selected petal index, 0 to 7 going clockwise from up; it is kept across frames, so a centred
    /// stick leaves the last petal selected.
    /// </summary>
    private int n = 0;
    private string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ?!.,&_";
    public bool writing = true;
    public RectTransform holder;
    public RectTransform selector;
    private Image selectedPetal;

    public Text inputFieldText;
    public diaryUI diaryScript;

    private void Start()
    {
        int l = 0;

        foreach (var p in petals)
        {
            petalImages.Add(p.GetComponent<Image>());
            p.GetComponent<Image>().color = col1;

            // The label counter l carries on across petals, so petal 0 shows A to D and petal 1
            // shows E to H.
            for (int i = 0; i < 4; i++)
            {
                p.GetChild(i).GetComponent<Text>().text = letters[l].ToString();
                l++;
            }
        }
    }

    private void Update()
    {
        if (writing && UnitySingletonPersistent<GameManager>.Instance.usingGamepad)
        {
            // The wheel eases toward y -185 while in use, and the else branch eases it toward
            // -950.
            holder.localPosition = Vector2.Lerp(holder.localPosition, new Vector2(holder.localPosition.x, -185), Time.deltaTime * 1.5f);

            var ia = UnitySingletonPersistent<GameManager>.Instance.ia;

            // Axis directions need the other axis under 0.3 and diagonals need both axes over 0.4,
            // so stick positions between those bands keep the previous petal.
            if (ia.Up && Mathf.Abs(ia.MoveHorizontal.Value) < .3f)
                n = 0;
            if (ia.MoveVertical.Value > .4f && ia.MoveHorizontal.Value > .4f)
                n = 1;
            if (ia.Right && Mathf.Abs(ia.MoveVertical.Value) < .3f)
                n = 2;
            if (ia.MoveHorizontal.Value > .4f && ia.MoveVertical.Value < -.4f)
                n = 3;
            if (ia.Down && Mathf.Abs(ia.MoveHorizontal.Value) < .3f)
                n = 4;
            if (ia.MoveHorizontal.Value < -.4f && ia.MoveVertical.Value < -.4f)
                n = 5;
            if (ia.Left && Mathf.Abs(ia.MoveVertical.Value) < .3f)
                n = 6;
            if (ia.MoveHorizontal.Value < -.4f && ia.MoveVertical.Value > .4f)
                n = 7;

            if (n >= 0)
            {
                string c = string.Empty;

                // Recolours only on a change: the old petal goes back to col1 and the new one
                // takes col2.
                if (selectedPetal == null || selectedPetal != petalImages[n])
                {
                    if (selectedPetal != null)
                        selectedPetal.color = col1;
                    selectedPetal = petalImages[n];
                    selectedPetal.color = col2;
                }

                // Petal n owns characters 4n to 4n+3; for example, petal 2 with Interact gives
                // letters[8], 'I', added as 'i'. Several buttons in one frame append in this
                // order.
                if (ia.Interact.WasPressed)
                    c += letters[n * 4];

                if (ia.Inventory.WasPressed)
                    c += letters[n * 4 + 1];

                if (ia.Special.WasPressed)
                    c += letters[n * 4 + 2];

                if (ia.Jump.WasPressed)
                    c += letters[n * 4 + 3];

                // Only a lone '_' becomes a space; if another button was pressed in the same
                // frame, the '_' stays in the string.
                if (c == "_")
                    c = " ";


                if (UnitySingletonPersistent<GameManager>.Instance.usingGamepad)
                {
                    // Text is capped at 140 characters, and an empty c appends nothing.
                    if (inputFieldText.text.Length < 140)
                        inputFieldText.text += c.ToLower();

                    if (ia.Delete.WasPressed && inputFieldText.text.Length > 0)
                        inputFieldText.text = inputFieldText.text.Remove(inputFieldText.text.Length - 1);
                    // Submitting needs more than five characters.
                    if (ia.SubmitEntry.WasPressed && inputFieldText.text.Length > 5)
                        diaryScript.AddEntry();
                }


                selector.position = Vector3.Lerp(selector.position, petals[n].position, Time.deltaTime * 8f);
            }
        }
        else
            holder.localPosition = Vector2.Lerp(holder.localPosition, new Vector2(holder.localPosition.x, -950), Time.deltaTime * 1.5f);
    }
}
