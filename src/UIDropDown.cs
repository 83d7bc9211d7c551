/*
 * Queues drop-down notices from anywhere through the static Show methods. The FSM action shows one
 * notice per update: it fills the label and sprite, sets the FSM float duration and sends
 * UI_DropDown/Show.
 */
using System.Collections.Generic;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;

[ActionCategory("UI")]
public class UIDropDown : FsmStateAction
{
    public UILabel msg;
    public UISprite sprite;

    private class Task
    {
        public string msg;
        public string sprite;
        public float duration;
    }

    /// <summary>
    /// Static, so callers need no instance; every UIDropDown action drains this same queue.
    /// </summary>
    static Queue<Task> taskQueue = new Queue<Task>();

    public float defaultDuration = 2f;


    public UIDropDown()
    {
    }


    public override void OnUpdate()
    {
        if (taskQueue.Count > 0)
        {
            var task = taskQueue.Dequeue();

            msg.text = Localization.Get(string.IsNullOrEmpty(task.msg) ? string.Empty : task.msg);

            sprite.spriteName = task.sprite;

            // A duration of zero or less, which is the Show default, falls back to
            // defaultDuration.
            Fsm.GetFsmFloat("duration").Value = task.duration > 0 ? task.duration : this.defaultDuration;

            Fsm.Event("UI_DropDown/Show");
        }
    }

    public static void Show(string msg, string sprite = null, float duration = 0)
    {
        taskQueue.Enqueue(new Task
            {
                msg = msg,
                sprite = sprite,
                duration = duration
            });
    }

    public static void Show(string msg, float duration)
    {
        Show(msg, null, duration);
    }

    public static void ShowGetNewWeapon(GunModel gun)
    {
        // The gun ID doubles as the sprite name.
        Show(Localization.Format("msg-GetNewWeapon", gun.LocalizedName), gun.ID);
    }

    public static void ShowGetNewAlly(AllyModel ally)
    {
        Show(Localization.Format("msg-GetNewAlly", ally.LocalizedName), ally.ID);
    }
}
