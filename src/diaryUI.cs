using UnityEngine;
using UnityEngine.UI;

//DIARY UI
//THE DIARY PAGE SHOWN AT BEDTIME. SUBMITTING AN ENTRY STORES IT AND ENDS THE DAY.
public class diaryUI : MonoBehaviour
{
    public Text inputFieldText;//the typed entry, also written by the daisy wheel.

    //the page, with its daisy wheel and submit button, is up only while the bed has it open.
    void Update()
    {
        foreach (Transform child in transform) child.gameObject.SetActive(UnitySingletonPersistent<GameManager>.Instance.editDiary);
    }

    //called by the SubmitDiaryEntry button and the daisy wheel.
    public void AddEntry()
    {
        UnitySingletonPersistent<GameManager>.Instance.diaryEntries.Add(inputFieldText.text);
        inputFieldText.text = string.Empty;
        UnitySingletonPersistent<GameManager>.Instance.CloseDiary();
    }
}
