/*
 * Maps numeric payment error codes to Chinese message texts. The static constructor fills a local
 * dictionary and only then assigns it to dict. Get only reads it, so the table stays fixed after
 * the type is first used.
 */
using System.Collections.Generic;

namespace com.belranex.mm.smspay
{
	public static class ErrMsg
	{

		private static Dictionary<int, string> dict;
		static ErrMsg(){
			// Dictionary.Add throws on a repeated key. A duplicate code here would make the type
			// initializer fail, and every later use of ErrMsg would then throw.
			Dictionary<int, string> aDict = new Dictionary<int, string>();
			
			aDict.Add(104, "已经购买过此商品");
			aDict.Add(110, "网络连接失败");
			aDict.Add(111, "非中国移动手机号码");
			aDict.Add(112, "参数调用错误");
			aDict.Add(113, "应用初始化失败");
			aDict.Add(114, "终端设备不支持GSM网络制式");
			aDict.Add(115, "网络连接超时");
			aDict.Add(116, "应用初始化重复");
			aDict.Add(120, "应用调用请求冲突");
			aDict.Add(200, "渠道加载失败");
			aDict.Add(210, "终端设备有问题");
			// Codes 210 to 213 share one text; the keys must stay distinct, but the texts need
			// not.
			aDict.Add(211, "终端设备有问题");
			aDict.Add(212, "终端设备有问题");
			aDict.Add(213, "终端设备有问题");
			aDict.Add(214, "应用权限未配置");
			aDict.Add(218, "终端设备（非标准ROM）");
			aDict.Add(219, "网络初始化连接失败");
			aDict.Add(220, "手机设备/GSM网络环境/平台（初始化短信未送达）");
			aDict.Add(221, "应用/平台（初始化失败）");
			aDict.Add(231, "应用（版权文件不存在）");
			aDict.Add(245, "业务规则（不允许购买）");
			aDict.Add(246, "业务规则（用户已购买，但订购关系暂停）");
			aDict.Add(247, "计费点代码错误");
			aDict.Add(248, "应用（没有授权调用能力）");
			aDict.Add(252, "终端设备/应用（应用与发布到MM上的不符或非标准ROM）");
			aDict.Add(254, "业务规则（用户身份变更）");
			aDict.Add(255, "应用（应用与发布到MM上的不符）");
			aDict.Add(259, "应用（请求能力不存在）");
			aDict.Add(260, "应用不存在");
			aDict.Add(261, "订购操作频繁");
			aDict.Add(264, "商品已下架");
			aDict.Add(266, "超出订购数量限制");
			aDict.Add(268, "支付功能已关闭");
			aDict.Add(269, "业务规则（应用下载来源不可靠）");
			aDict.Add(270, "用户号码超出日限额阀值");
			aDict.Add(271, "用户号码超出月限额阀值");
			aDict.Add(500, "业务规则（查询结果：用户已购买，但订购关系暂停）");
			aDict.Add(501, "业务规则（用户未购买，允许购买）");
			aDict.Add(502, "业务规则/应用（计费点代码错误）");
			aDict.Add(503, "业务规则（没有授权调用该能力）");
			aDict.Add(506, "业务规则（用户身份变更）");
			aDict.Add(507, "应用（应用与发布到MM上的不符）");
			aDict.Add(511, "业务规则（请求能力不存在）");
			aDict.Add(512, "应用/平台（应用不存在）");
			aDict.Add(401, "用户取消支付");
			aDict.Add(402, "支付确认界面加载失败");
			aDict.Add(403, "验证码输入错误");
			aDict.Add(404, "支付密码输入错误");
			aDict.Add(405, "订购会话超时");
			aDict.Add(408, "业务规则（用户身份变更）");
			aDict.Add(409, "应用（应用与发布到MM上的不符）");
			aDict.Add(411, "手机终端/应用（应用校验失败）");
			aDict.Add(414, "业务规则（请求能力不存在）");
			aDict.Add(415, "应用/平台（应用不存在）");
			aDict.Add(417, "业务规则（订购数量超出限制）");
			aDict.Add(419, "业务规则（业务不存在）");
			aDict.Add(420, "业务规则（短信验证码输入错误）");
			aDict.Add(425, "交易ID重复");
			aDict.Add(2017, "话费余额不足，不允许订购");
			aDict.Add(2030, "用户设备超出日限额阀值");
			aDict.Add(2031, "用户设备超出月限额阀值");

			dict = aDict;
		}

        /// <summary>
        /// Returns the text for a known code and a fixed default text otherwise. For example,
        /// Get(104) returns the first entry, while Get(999), which is absent from the table,
        /// returns the default. ContainsKey is checked before the indexer, so an unknown code never
        /// throws.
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
