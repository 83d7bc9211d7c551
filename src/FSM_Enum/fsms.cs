/*
 * Gives code typed access to PlayMaker global variables and FSMs. The game-state properties return
 * the live FsmString or FsmInt objects, looked up by name on every access, so writes through them
 * reach the global store. Each FSM property reads a GameObject held in a global variable and
 * returns the named FSM on it, or null when the variable holds no object. The static helpers send
 * named events to those FSMs, and the FSM_Enum classes expose mode and UI constants whose values
 * live in PlayMaker globals rather than in code.
 */
using System;
using System.Collections;
using HutongGames.PlayMaker;
using Hashtable = System.Collections.Hashtable;

public class FSMs : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// These event names must match events defined in the FSMs that receive them.
	/// </summary>
	public const string UiHostStart		= "UI_HOST/START";
	public const string UiHostStop		= "UI_HOST/STOP";
	public const string UiHostPause		= "UI_HOST/PAUSE";
	public const string UiHostResume	= "UI_HOST/RESUME";
	/// Event:当前场景(SameAs=String.Empty)
	static public FsmString GameScene	{ get { return FsmVariables.GlobalVariables.GetFsmString("Game/Scene"); } }
	/// Event:当前模式(GameMode)
	static public FsmInt GameMode		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Game/Mode"); } }
	/// Event:当前章节(正式游戏章节0-4；额外关卡5-7。功能性模式“0-5”)
	static public FsmInt GameChapter	{ get { return FsmVariables.GlobalVariables.GetFsmInt("Game/Chapter"); } }
	/// Event:当前关卡(0-6)
	static public FsmInt GameLevel		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Game/Level"); } }
	/// Event:当前分支(0-1)
	static public FsmInt GameBranch		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Game/Branch"); } }
	
	/// <summary>
	/// The GameObject test uses Unity's overloaded bool conversion, so a destroyed object also
	/// yields null instead of an FSM lookup.
	/// </summary>
	static public PlayMakerFSM FSM_AppLifeCycle	{ get { var go	= FsmVariables.GlobalVariables.GetFsmGameObject("FSM_AppLifeCycle").Value;	return go ? ActionHelpers.GetGameObjectFsm(go, "AppLifeCycle")	: null; } }
	static public PlayMakerFSM FSM_Major		{ get { var go	= FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Major").Value;		return go ? ActionHelpers.GetGameObjectFsm(go, "UI_Major")		: null; } }
	static public PlayMakerFSM FSM_Minor		{ get { var go	= FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Minor").Value;		return go ? ActionHelpers.GetGameObjectFsm(go, "UI_Minor")		: null; } }
	static public PlayMakerFSM ActiveFSM_Major	{ get { var go	= FsmVariables.GlobalVariables.GetFsmGameObject("ActiveUI/Major").Value;	return go ? ActionHelpers.GetGameObjectFsm(go, "UI_FSM_Host")	: null; } }
	static public PlayMakerFSM ActiveFSM_Minor	{ get { var go	= FsmVariables.GlobalVariables.GetFsmGameObject("ActiveUI/Minor").Value;	return go ? ActionHelpers.GetGameObjectFsm(go, "UI_FSM_Host")	: null; } }
				
	/// <summary>
	/// These helpers use the FSM property directly, so the matching global GameObject variable must
	/// be set before they are called, and the event names must match that FSM's events exactly.
	/// </summary>
	static public void OpenShop()	{ FSM_Minor.SendEvent( "显示商店" ); }
	static public void FinishGame()	{ FSM_AppLifeCycle.SendEvent( "游戏结束" ); }
	static public void Back()		{ FSM_Major.SendEvent( "返回" ); }
	static public void GoToStore()	{ FSM_Major.SendEvent("更换装备"); }

	
}

namespace FSM_Enum
{
	/// <summary>
	/// 枚举 - 游戏模式
	/// </summary>
	public class GameMode
	{
		/// <summary>
		/// 闯关模式
		/// </summary>
		static public int Story		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/GameMode/Story").Value; } }
		/// <summary>
		/// Each read fetches the current integer from the global variable, so comparisons use
		/// whatever value the FSM setup holds at that moment.
		/// </summary>
		static public int Fruit		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/GameMode/Fruit").Value; } }
		static public int Infinity	{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/GameMode/Infinity").Value; } }
	}
	/// <summary>
	/// UI需求
	/// </summary>
	public class UI
	{
		/// <summary>
		/// Like the mode values, these integers are defined in PlayMaker globals and are meant for
		/// comparison with FSM integers.
		/// </summary>
		static public int Default		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/UI/Default").Value; } }
		static public int BackToMain	{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/UI/BackToMain").Value; } }
		static public int NextLevel		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/UI/NextLevel").Value; } }
		static public int PlayAgain		{ get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/UI/PlayAgain").Value; } }
		static public int RemindUpgrade { get { return FsmVariables.GlobalVariables.GetFsmInt("Enum/UI/RemindUpgrade").Value; } }
	}
}
