/*
 * Scene-loading actions that route through a Loading scene. LoadBase stores the destination name
 * in a string variable, loads Loading asynchronously, and adds the Popup scene when the global
 * popup object is missing.
 */
using UnityEngine;

namespace  HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Level)]
	public class LoadBase : FsmStateAction
	{
		[UIHint(UIHint.Variable)][RequiredField]
		public FsmString storeLoadSceneName;
		
		protected void Load(string name)
		{
			storeLoadSceneName.Value = name;
			Application.LoadLevelAsync("Loading");
			if(!FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value)
			{
				Application.LoadLevelAdditiveAsync("Popup");
			}
		}
	}
	
	public class LoadGame : LoadBase
	{
		string gameScene;
		int gameMode;
		int gameChapter;
		int gameLevel;
		int gameBranch;
		public override void OnEnter()
		{
			// LoadGame copies the scene, mode, chapter, level and branch from the FSMs globals,
			// logs them and loads the scene.
			gameScene = FSMs.GameScene.Value;
			gameMode = FSMs.GameMode.Value;
			gameChapter = FSMs.GameChapter.Value;
			gameLevel = FSMs.GameLevel.Value;
			gameBranch = FSMs.GameBranch.Value;
			DEBUG.Log(string.Format("Load GameScene:{0} GameMode:{1} GameChapter:{2} GameLevel:{3} GameBranch:{4}",
				gameScene,gameMode,gameChapter,gameLevel,gameBranch));
			Load(gameScene);
		}
	}
	
	public class LoadUI : LoadBase
	{
		public override void OnEnter()
		{
			DEBUG.Log("Load UI");
			Load("UI");
		}
	}
}
