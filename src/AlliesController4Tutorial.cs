/// <summary>
/// Tutorial variant whose empty CreateAllies leaves every ally slot unfilled.
/// </summary>
public class AlliesController4Tutorial : AlliesController
{
    protected override void CreateAllies()
    {

    }
}
