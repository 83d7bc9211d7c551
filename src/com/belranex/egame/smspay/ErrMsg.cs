/*
 * Maps the negative error codes from a failed payment to description strings. The table is filled
 * once in the static constructor, and Get looks a code up, falling back to a default message.
 */
using System.Collections.Generic;

namespace com.belranex.egame.smspay
{
	/// <summary>
	/// 错误代码参考:https://open.play.cn/#/sdkdoc.html?doc=5
	/// #offline_1
	/// </summary>
	public static class ErrMsg 
	{
		private static Dictionary<int,string> dict;

		static ErrMsg ()
		{
			dict=new Dictionary<int,string>();
			// Dictionary.Add throws on a duplicate key, so every code here must be unique or type
			// initialization fails and ErrMsg becomes unusable.
			dict.Add(-2,"未获得到实例，init重复调用，或与pay方法调用间隔过短");
					dict.Add(-10,"外部SDK无法读取，检查工程及打好的apk的assets/egame文件夹内是否缺少egame_10x.jar/egame_10x.dat");
					dict.Add(-11,"打开输出文件错误,外部SDK无法解包");
					dict.Add(-12,"MD5校验错误");
					dict.Add(-13,"文件拷贝错误");
					dict.Add(-14,"无法初始化实例");
					dict.Add(-100,"Activity对象为空");
					dict.Add(-101,"feeInfo.dat计费文件未找到或者数据读取异常");
					dict.Add(-102,"无法读取当前应用信息");
					dict.Add(-103,"应用校验失败，申报信息和当前产品不一致");
					dict.Add(-104,"非电信用户");
				dict.Add(-106,"计费金额错误");
				dict.Add(-200,"初始化失败，无法进行计费");
					dict.Add(-201,"计费回调对象为空");
					dict.Add(-202,"计费道具别名错误");
					dict.Add(-203,"渠道ID数据异常");
					dict.Add(-204,"SERVICE_CODE数据异常");
					dict.Add(-205,"自定义参数格式异常");
					dict.Add(-206,"计费方法调用过快");
					dict.Add(-207,"计费短信发送失败");
			dict.Add(-300,"获取计费流水号网络异常");
				dict.Add(-301,"获取计费流水号数据异常，检查open平台游戏状态是否正常");
		}

		public static string Get(int errorCode)
		{
			// A code absent from the table, such as -105 or 0, returns this default.
			string msg="未知错误";
			if(dict.ContainsKey(errorCode))	msg=dict[errorCode];
			return msg;
		}
	}
}
