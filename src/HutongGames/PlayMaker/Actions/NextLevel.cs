/*
 * Moves story-mode progress to the next level or chapter, loads that map into GameManager and its
 * scene into gameScene, then runs the inherited trial check. Outside story mode it just finishes.
 * Past the last chapter, or into a chapter above ChapterUnlocked, it sends otherEvent and returns
 * without finishing.
 */
#pragma warning disable 108,114
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game")]
	public class NextLevel : PlayAgain
	{
		[UIHint(UIHint.Variable)]
		public FsmInt gameMode;
		[UIHint(UIHint.Variable)]
		public FsmInt gameChapter;
		[UIHint(UIHint.Variable)]
		public FsmInt gameLevel;
		[UIHint(UIHint.Variable)]
		public FsmInt gameBranch;
		[UIHint(UIHint.Variable)]
		public FsmString gameScene;
		[UIHint(UIHint.Variable)]
		public FsmEvent otherEvent;
		
		public override void OnEnter()
		{
			if(gameMode.Value == FSM_Enum.GameMode.Story)
			{
				// Levels count from 1: with 5 maps in the chapter, level 4 moves to 5, while level
				// 5 moves to level 1 of the next chapter.
				bool nextLevelInChapter = gameLevel.Value < GameMapDataBase.Instance.chapterMaps[GameMapModelExtension.ToChapterString(gameChapter.Value)].Count;
				if(nextLevelInChapter)
				{
					gameLevel.Value++;
					gameBranch.Value = 0;
				}
				else if(gameChapter.Value < GameMapDataBase.Instance.chapterMaps.Count)
				{
					gameChapter.Value++;
					gameLevel.Value = 1;
					gameBranch.Value = 0;
				}
				else
				{
					Fsm.Event(otherEvent);
					return;
				}
				GameManager.CurrentPlayingGameMap = GameMapDataBaseExtension
					.GetMap(GameMapDataBase.Instance.chapterMaps,gameChapter.Value,gameLevel.Value,gameBranch.Value);
				gameScene.Value = GameManager.CurrentPlayingGameMap.Scene;
				if(!nextLevelInChapter && gameChapter.Value > GameManager.ChapterUnlocked)
				{
					Fsm.Event(otherEvent);
					return;
				}
				CheckTrial();
			}
			Finish();
		}
	}
}
