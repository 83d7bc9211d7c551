/*
 * Base for UI lists of purchasable items: it stays registered in IAPInitialize.IEvents from Awake
 * to OnDestroy, turns inventory results into item views cloned from a template, and forwards each
 * inventory, purchase and restore event to abstract handlers in subclasses. Every handler call is
 * deferred to the end of the frame by a coroutine, and is skipped with an error log when the
 * GameObject is inactive. On enable it replays the already loaded IAPInitialize.all, minus entries
 * marked Invisible, as if a query had just succeeded, so items appear even when the query finished
 * earlier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


namespace IAP
{
	public abstract class IAPItemsBase : MonoBehaviour, IIAPEvent
	{
        #region Properties

        /// <summary>
        /// 模板素材
        /// </summary>
        public IAPItemBase iapItemTemplate;
        /// <summary>
        /// IAP素材列表
        /// </summary>
        public List<IAPItemBase> iapItems;
        #endregion Properties

        #region IAPListener

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="infos">商品列表</param>
        void IIAPEvent.OnQueryInventorySucceeded(List<IAPInfo> infos)
        {
            //创建或更新已加载的素材
            infos.ForEach(updateIAPItem);
            // Item views are created or updated at once; only the subclass notification waits for
            // the coroutine.
            TryStartCoroutine(queryInventoryFinishedCoroutine(true, null));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="error">失败信息</param>
        void IIAPEvent.OnQueryInventoryFailed(string error)
        {
            // A failed query still reaches QueryInventoryFinished, with success false and the
            // error text.
            TryStartCoroutine(queryInventoryFinishedCoroutine(false, error));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="info">商品列表</param>
        void IIAPEvent.OnPurchaseSucceeded(IAPInfo info)
        {
            //查询匹配商品并标记已购买
            int index = iapItems.FindIndex(item =>
            {
                // FindIndex stops at the first match, so only the first item with this Sku is
                // marked owned and passed on.
                if (item.Sku == info.Sku)
                {
                    // Ownership is set here even when the GameObject is inactive and the coroutine
                    // below never starts.
                    item.Info.IsOwned = true;
                    return true;
                }
                return false;
            });
            // A purchase for a SKU with no item in this list raises no callback; success always
            // passes code 0 and a null error.
            if (index != -1) TryStartCoroutine(purchaseFinishedCoroutine(true, 0, null, iapItems[index]));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="info">商品列表</param>
        /// <param name="code">状态码</param>
        /// <param name="error">失败信息</param>
        void IIAPEvent.OnPurchaseFailed(IAPInfo info, int code, string error)
        {
            //查询匹配商品
            int index = iapItems.FindIndex(item =>
            {
                return item.Sku == info.Sku;
            });
            // As with success, failures for SKUs not in this list are dropped.
            if (index != -1) TryStartCoroutine(purchaseFinishedCoroutine(false, code, error, iapItems[index]));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        void IIAPEvent.OnRestoreSucceeded()
        {
            // Restore results carry no item; the subclass gets only the flag and error text.
            TryStartCoroutine(restoreFinishedCoroutine(true, null));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="error">失败信息</param>
        void IIAPEvent.OnRestoreFailed(string error)
        {
            TryStartCoroutine(restoreFinishedCoroutine(false, error));
        }

        /// <summary>
        /// IIAPEvent事件实现
        /// </summary>
        /// <param name="info">商品列表</param>
        void IIAPEvent.OnTransactionRestored(IAPInfo info)
        {
            // Each restored transaction is passed on with its own info, one coroutine per event.
            TryStartCoroutine(transactionRestoredCoroutine(info));
        }

        /// <summary>
        /// 查询库存完成IAP方法(成功or失败)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="error">失败信息</param>
        protected abstract void QueryInventoryFinished(bool success, string error);

        /// <summary>
        /// 购买结果IAP方法(成功or失败or取消)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="code">状态吗</param>
        /// <param name="error">失败信息</param>
        /// <param name="item">购买素材</param>
        protected abstract void PurchaseFinished(bool success, int code, string error, IAPItemBase item);

        /// <summary>
        /// 补发结果IAP方法(成功or失败)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="error">失败信息</param>
        protected abstract void RestoreFinished(bool success, string error);

        /// <summary>
        /// 处理漏单IAP方法
        /// </summary>
        /// <param name="info">商品列表</param>
        protected abstract void TransactionRestored(IAPInfo info);

        #endregion IAPListener

        #region Unity lifecycle

        /// <summary>
        /// Awake()生命周期
        /// </summary>
        protected virtual void Awake()
        {
            //添加到Listener
            IAPInitialize.IEvents.Add(this);
        }

        /// <summary>
        /// Destroy()生命周期
        /// </summary>
        protected virtual void OnDestroy()
        {
            //从Listener移除
            IAPInitialize.IEvents.Remove(this);
        }

        /// <summary>
        /// OnEnable()生命周期
        /// </summary>
        protected virtual void OnEnable()
        {
            //显示加载的素材
            if (IAPInitialize.all != null)
                ((IIAPEvent)this).OnQueryInventorySucceeded(IAPInitialize.all.FindAll(info => !info.Invisible));
        }

        #endregion Unity lifecycle

        #region Utility methods

        /// <summary>
        /// 创建或更新已加载的素材
        /// </summary>
        /// <param name="info">商品列表</param>
        private void updateIAPItem(IAPInfo info)
        {
            //查询匹配商品
            int index = iapItems.FindIndex(item =>
            {
                // An existing item with the same SKU is updated in place, so repeated queries and
                // OnEnable replays don't duplicate views.
                return item.SKU == info.SKU;
            });
            //不存在创建
            if (index == -1)
            {
                // Without a template carrying IAPItemBase the SKU is logged as an error and no
                // view is made, so it stays absent from iapItems.
                if (iapItemTemplate && iapItemTemplate.GetComponent<IAPItemBase>())
                {
                    //通过模板创建素材
                    GameObject itemObject = Instantiate(iapItemTemplate.gameObject) as GameObject;
                    // Assigning transform.parent keeps the clone's world position, so the
                    // template's local position and scale are copied afterwards to put the clone
                    // on the template's spot within the same parent.
                    itemObject.transform.parent = iapItemTemplate.transform.parent;
                    itemObject.transform.localPosition = iapItemTemplate.transform.localPosition;
                    itemObject.transform.localScale = iapItemTemplate.transform.localScale;

                    //保存在列表中
                    itemObject.name = string.Format("{0}_{1}", (int)info.SKU, info.SKU);
                    IAPItemBase item = itemObject.GetComponent<IAPItemBase>();
                    // The clone gets its SKU and Info before it is added, so later lookups by SKU
                    // find it.
                    item.SKU = info.SKU;
                    item.Info = info; //赋值

                    //保存素材
                    iapItems.Add(item);

                    //Tracking
                    DEBUG.LogWithTag("IAP", string.Format("IAPSKU:{0}|{1} update!", info.SKU, info.IsOwned));
                }
                else
                    DEBUG.LogErrorWithTag("IAP", string.Format("IAPSKU:{0} update failed! The iapItemTemplate is null or not contains 'IAPItemBase' component.", info.SKU));
            }
            //存在更新
            else
            {
                //赋值
                IAPItemBase item = iapItems[index];
                // Names follow the SKU's integer form, then its text form; a SKU with integer
                // value 3 and text Coins gives "3_Coins".
                item.gameObject.name = string.Format("{0}_{1}", (int)info.SKU, info.SKU);
                // Replacing Info refreshes the view's data, including IsOwned, from the latest
                // query.
                item.Info = info;

                //Tracking
                DEBUG.LogWithTag("IAP", string.Format("IAPSKU:{0}|{1} update!", info.SKU, info.IsOwned));
            }
        }

        /// <summary>
        /// 尝试启动协程,GameObject未激活时只记录错误
        /// </summary>
        /// <param name="routine">Unity协程</param>
        private void TryStartCoroutine(IEnumerator routine)
        {
            // StartCoroutine can't run on an inactive GameObject, so an inactive object only logs
            // and the subclass never sees the event.
            if (gameObject.activeInHierarchy)
                StartCoroutine(routine);
            else
            {
                string coroutine = "Coroutine";
                // The log name is the first <...> part of routine.ToString() with the brackets
                // stripped, e.g. "X+<run>Y" gives "run"; with no such part it stays "Coroutine".
                var match = new System.Text.RegularExpressions.Regex(@".*?(<[^>]+>)",
                                                                     System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                                                                                                                                             .Match(routine.ToString());
                if (match.Success)
                    coroutine = match.Groups[1].ToString().Trim(new char[] { '<', '>' });

                DEBUG.LogErrorWithTag("IAP",
                                      string.Format("{0} couldn't be started because the game object '{1}' is inactive!", coroutine, gameObject.name));
            }
        }
        
        #endregion Utility methods

        #region Coroutines

        /// <summary>
        /// 查询库存完成IAP方法协程(成功or失败)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="error">失败信息</param>
        /// <returns></returns>
        private IEnumerator queryInventoryFinishedCoroutine(bool success, string error)
        {
            // Waiting for end of frame runs the subclass handler after this frame has rendered,
            // outside the event dispatch that started it.
            yield return new WaitForEndOfFrame();
            QueryInventoryFinished(success, error);
        }

        /// <summary>
        /// 购买结果IAP方法协程(成功or失败or取消)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="code">状态码</param>
        /// <param name="error">失败信息</param>
        /// <param name="item">购买素材</param>
        /// <returns></returns>
        private IEnumerator purchaseFinishedCoroutine(bool success, int code, string error, IAPItemBase item)
        {
            yield return new WaitForEndOfFrame();
            PurchaseFinished(success, code, error, item);
        }

        /// <summary>
        /// 补发结果IAP方法协程(成功or失败)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="error">失败信息</param>
        /// <returns></returns>
        private IEnumerator restoreFinishedCoroutine(bool success, string error)
        {
            // If the GameObject is deactivated before the frame ends, Unity stops the coroutine
            // and the subclass handler is not called.
            yield return new WaitForEndOfFrame();
            RestoreFinished(success, error);
        }

        /// <summary>
        /// 处理漏单IAP方法协程
        /// </summary>
        /// <param name="info">商品列表</param>
        /// <returns></returns>
        private IEnumerator transactionRestoredCoroutine(IAPInfo info)
        {
            yield return new WaitForEndOfFrame();
            TransactionRestored(info);
        }
        
        #endregion Coroutines
    }
}
