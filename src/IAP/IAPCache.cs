/*
 * Keeps a single persistent component whose inspector-filled SkuDetails list is served through a
 * static call; the first instance to wake survives scene loads and later duplicates remove
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using OnePF;


namespace IAP
{
    public class IAPCache : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// SkuDetails列表
        /// </summary>
		public List<SkuDetails> iapCache;

        /// <summary>
        /// 实例
        /// </summary>
        private static IAPCache instance;
        #endregion Properties

        #region Unity lifecycle

        /// <summary>
        /// Awake()生命周期
        /// </summary>
        void Awake()
        {
            if (!instance)
            {
                DontDestroyOnLoad(this);
                instance = this;
            }
            else
            {
                // Destroy(this) removes only this component; its GameObject stays in the scene.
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
			// Without a live instance a new empty list is returned; otherwise the stored list
			// itself is returned, so a caller's edits change the cache.
			return instance ? instance.iapCache : new List<SkuDetails>();
		}
        #endregion Static methods
    }
}
