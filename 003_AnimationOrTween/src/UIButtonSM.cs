/// <summary>
/// UIButton subclass whose SM_OnHover passes the hover flag on to OnHover.
/// </summary>
public class UIButtonSM : UIButton
{

    private void SM_OnHover(bool isHover)
    {
        OnHover(isHover);
    }
}
