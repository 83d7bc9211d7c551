/*
 * Base for restore-purchase controls: by default it logs that restore is unsupported and destroys
 * its whole GameObject, so only subclasses overriding Awake keep it; Restore hands off to
 * IAPInitialize.Restore.
 */
using UnityEngine;


namespace IAP
{
	public abstract class IAPRestoreBase : MonoBehaviour
	{
        /// <summary>
        /// Awake()生命周期
        /// </summary>
        protected virtual void Awake()
        {
            DEBUG.LogErrorWithTag("IAP", "Restore NOT supported on this platform.");
            Destroy(gameObject);
        }

        /// <summary>
        /// Destroy()生命周期
        /// </summary>
        protected virtual void Destroy()
        {
        }

        /// <summary>
        /// OnReady()生命周期
        /// </summary>
        protected virtual void OnReady()
        {
            // Shows the control by activating its GameObject.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 补发IAP请求方法
        /// </summary>
        /// <returns>是否有已经购买过的SKU</returns>
        public virtual bool Restore()
        {
            return IAPInitialize.Restore();
        }
    }
}
