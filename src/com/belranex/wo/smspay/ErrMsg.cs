/*
 * Maps numeric status codes from the payment plugin to symbolic names, some with a Chinese
 * description. The table is built once in the static constructor.
 */
using System.Collections.Generic;

namespace com.belranex.wo.smspay
{
	/*
	* 资源：http://www.wosms.cn/index.php/n/26
	*/
	public static class ErrMsg
	{
		private static Dictionary<int, string> dict;
		static ErrMsg(){
			Dictionary<int, string> aDict = new Dictionary<int, string>();
			
			// The entries cover submit and success states as well as cancels. Each key must be
			// unique, because Add throws on a repeat.
			aDict.Add(5, "SMS_SEND");
			aDict.Add(8, "VAC_SEND");
			aDict.Add(11, "MONTH_SEND");
			aDict.Add(12, "UNMONTH_SEND");
			aDict.Add(13, "DX_SMS_SEND");
			aDict.Add(20, "SUBCOMMIT_VAC: VAC支付提交");
			aDict.Add(21, "SUCCESS_SMS: 短代支付成功");
			aDict.Add(22, "SUBCOMMIT_WEBALIPAY: WEB支付宝提交");
			aDict.Add(23, "SUCCESS_KALIPAY: 支付宝快捷支付成功");
			aDict.Add(24, "SUBCOMMIT_SZF: 神州付提交");
			aDict.Add(25, "SUCCESS_EXCHANGECODE: 兑换成功");
			aDict.Add(26, "CANCEL_FIRSTPAGE: 第一次确认支付取消");
			aDict.Add(27, "CANCEL_VACPAYPAGE: VAC支付页面取消");
			aDict.Add(28, "CANCEL_OTHERPAYPAGE: 其他支付页面取消");
			aDict.Add(29, "CANCEL_CHANGECODE: 兑换码页面取消");
			aDict.Add(30, "CANCEL_VACYZM: 话费验证码页面取消");
			aDict.Add(31, "CANCEL_CHINAMOBILE");
			aDict.Add(101010, "INIT_FIALD");
			aDict.Add(101011, "INIT_ING");

			dict = aDict;
		}

        /// <summary>
        /// For example, Get(26) returns the CANCEL_FIRSTPAGE text, and an unlisted code such as 0
        /// returns the fixed default.
        /// </summary>
        public static string Get(int errorCode)
        {
            string value = "未知错误";
            if (dict.ContainsKey(errorCode))
            {
                value = dict[errorCode];
            }
            return value;
        }
	}
}
