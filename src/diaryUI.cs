using UnityEngine;
using UnityEngine.UI;

//DIARY UI
//THE DIARY PAGE SHOWN AT BEDTIME. SUBMITTING AN ENTRY STORES IT AND ENDS THE DAY.
public class diaryUI : MonoBehaviour
{
    public Text inputFieldText;//the typed entry, also written by the daisy wheel.

    //called by the SubmitDiaryEntry button and the daisy wheel.
    public void AddEntry()
    {
        UnitySingletonPersistent<GameManager>.Instance.diaryEntries.Add(inputFieldText.text);
        inputFieldText.text = string.Empty;
        UnitySingletonPersistent<GameManager>.Instance.CloseDiary();
    }
}
