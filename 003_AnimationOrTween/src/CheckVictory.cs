/// <summary>
/// Unit event action that asks the GameController, if one exists, to check tutorial goals.
/// </summary>
public class CheckVictory : UnitEventAction
{
    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        if (GameController.Instance != null)
        {
            GameController.Instance.CheckTutorialGoals();
        }
    }
}
