/*
 * Restores past purchases, showing a busy indicator only when the base call accepts.
 */
using IAP;
public class IAPRestore : IAPRestoreBase
{
	protected override void Awake()
	{
		base.Awake();
	}
	public override bool Restore()
	{
		bool succeed = base.Restore();
		if(succeed)
		{
			UIPopup.StartActivityIndicator(null);
		}
		return succeed;
	}
}
