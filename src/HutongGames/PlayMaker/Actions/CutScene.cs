/*
 * Plays a chat script one line per state entry. The current map's ChatKeys holds comma-separated
 * "speaker|key" entries, where speaker 0 is the player, 1 and 2 are other speakers, and key is a
 * localization key. Each entry shows the speaker's portrait, types the localized text into the
 * matching label and sends "Next". Entering while text is still typing completes that text
 * instead. idx tracks the current entry, and the action finishes once idx passes the last one.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class CutScene : FsmStateAction
    {
        enum Who
        {
            Player,
            Assistant,
            Ghost,
        }


        [UIHint(UIHint.Variable)]
        public FsmInt idx;

        public UISprite Player;
        public UILabel PlayerSay;
        public UISprite NPC;
        public UILabel NPCSay;

        /// <summary>
        /// Static, so the typewriter currently playing is shared by every CutScene instance.
        /// </summary>
        static TypewriterEffect current;

        /// <summary>
        /// Sprite name for each speaker. Assistant and Ghost both use the NPC sprite and label.
        /// </summary>
        Dictionary<Who, string> dict = new Dictionary<Who, string>() {
            { Who.Player,"Talking_Player"},
            { Who.Assistant,"Talking_Default"},
            { Who.Ghost,"Talking_Allies_6"},
        };

        public override void Awake()
        {
            // Runs only in play mode, so loading in the editor leaves the variable and widgets as
            // they are.
            if (!Application.isPlaying)
            {
                return;
            }

            // Set to -1 so the first OnEnter increments it to entry 0.
            idx.Value = -1;
            // Hides both portraits with zero-length alpha tweens and clears both labels.
            NGUIExtension._TweenAlpha(Player, false, 0f);
            NGUIExtension._TweenAlpha(NPC, false, 0f);
            PlayerSay.text = string.Empty;
            NPCSay.text = string.Empty;
        }

        public override void OnEnter()
        {
            if (string.IsNullOrEmpty(GameManager.CurrentPlayingGameMap.ChatKeys))
            {
                Finish();
                return;
            }
            // Entering again while text is still typing jumps it to the full text and sends Next
            // without advancing idx.
            if (current && current.isActive)
            {
                current.Finish();
                Fsm.Event("Next");
                return;
            }

            idx.Value++;
            // Example: "0|a,1|b" gives two entries. idx 0 shows the player with key "a", idx 1
            // shows the NPC with key "b", and idx 2 finishes.
            string[] datas = GameManager.CurrentPlayingGameMap.ChatKeys.Split(',');
            if (datas.Length > 0 && idx.Value >= 0 && idx.Value < datas.Length)
            {
                // Completes any previous typewriter, sets the localized text, then restarts this
                // label's typewriter from the beginning.
                System.Action<UILabel, string> set = (label, msg) =>
                {
                    if (current)
                    {
                        current.Finish();
                    }
                    label.text = Localization.Get(msg);
                    current = label.GetComponent<TypewriterEffect>();
                    current.ResetToBeginning();
                };

                var split = datas[idx.Value].Split('|');
                // The speaker field must parse as an int and the entry must contain '|'; otherwise
                // Parse or split[1] throws.
                Who who = (Who)int.Parse(split[0]);
                string content = split[1];
                if (who == Who.Player)
                {
                    Player.spriteName = dict[who];
                    Player.MakePixelPerfect();
                    NGUIExtension._TweenAlpha(Player, true, 0.25f);
                    set(PlayerSay, content);
                }
                else
                {
                    NPC.spriteName = dict[who];
                    NPC.MakePixelPerfect();
                    NGUIExtension._TweenAlpha(NPC, true, 0.25f);
                    set(NPCSay, content);
                }
                Fsm.Event("Next");
            }
            else
            {
                // An idx past the last entry, or a negative one, ends the cutscene.
                Finish();
            }
        }
    }
}
