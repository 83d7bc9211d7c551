/*
 * Serves an extra inspector-filled SkuDetails list, but only when this component's Stores include
 * the store held in IAPInitialize.Store at the moment Awake runs; otherwise the component removes
 * itself. The first qualifying instance persists across scene loads and answers the static query.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OnePF;


namespace IAP
{
    public class IAPCacheExtra : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Store类型
        /// </summary>
        public IAPStore[] Stores;

        /// <summary>
        /// 额外SkuDetails列表
        /// </summary>
        public List<SkuDetails> iapCacheExtra;

        /// <summary>
        /// 实例
        /// </summary>
        private static IAPCacheExtra instance;
        #endregion Properties

        #region Unity lifecycle
        
        /// <summary>
        /// Awake()生命周期
        /// </summary>
        void Awake()
        {
            // An empty Stores array, or one holding only Undefined, is a setup error: it is logged
            // and the component is removed before the singleton check.
            if (Stores.Length == 0 || Stores.All(store => store == IAPStore.Undefined))
            {
                DEBUG.LogErrorWithTag("IAP", "[IAPCacheExtra] Undefined Store!");
                Destroy(this);
                return;
            }
            
            // A second qualifying instance, or one set up for a different store, is removed, so
            // the list always comes from the first matching one.
            if (!instance && Stores.Contains(IAPInitialize.Store))
            {
                DontDestroyOnLoad(this);
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }
        #endregion Unity lifecycle

        #region Static methods

        /// <summary>
        /// 提供所有可以进行IAP购买的Sku列表
        /// </summary>
        /// <returns>Sku列表</returns>
        public static List<SkuDetails> GetAllAvailableSkus()
        {
            // Returns a new empty list when no matching instance has registered.
            return instance ? instance.iapCacheExtra : new List<SkuDetails>();
        }
        #endregion Static methods
    }
}
