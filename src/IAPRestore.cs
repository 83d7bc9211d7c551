using IAP;
public class IAPRestore : IAPRestoreBase
{
	protected override void Awake()
	{
		base.Awake();
	}
	public override bool Restore()
	{
		bool b = base.Restore();
		if(b)
		{
			UIPopup.StartActivityIndicator(null);
		}
		return b;
	}
}
