/// <summary>
/// Sale action that increments the manager's dirtFriend count and, when steamSc is set, unlocks
/// achievement index 30 exactly when the count reaches 5.
/// </summary>
public class DirtGirl : ScriptableDialogue
{
    public override void SellAction()
    {
        UnitySingletonPersistent<GameManager>.Instance.dirtFriend++;

        if (UnitySingletonPersistent<GameManager>.Instance.steamSc != null)
        {
            if (UnitySingletonPersistent<GameManager>.Instance.dirtFriend == 5)
                UnitySingletonPersistent<GameManager>.Instance.steamSc.UnlockAchievement(UnitySingletonPersistent<GameManager>.Instance.steamSc.achievements[30]);
        }
    }
}
