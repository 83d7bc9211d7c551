/*
 * Queues short floating notices that appear where the pointer was when Show ran. Each update
 * dequeues one notice, fills its label and sprite, converts the stored screen position into the
 * parent's local space, writes it to the FSM floats X and Y and sends UI_Toast/Show.
 */
using System.Collections.Generic;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;

using Font = UnityEngine.Font;

[ActionCategory("UI")]
public class UIToast : FsmStateAction
{
    private class Task
    {
        public string msg;
        public string sprite;
        public Vector3 position;
    }

    static Queue<Task> taskQueue = new Queue<Task>();

    public Camera uiCamera;

    public UILabel msg;
    public UISprite sprite;


    public UIToast()
    {
    }


    public override void OnUpdate()
    {
        if (taskQueue.Count > 0)
        {
            var task = taskQueue.Dequeue();
            msg.text = Localization.Get(string.IsNullOrEmpty(task.msg) ? string.Empty : task.msg);
            sprite.spriteName = task.sprite;

            var pos = ConvertPosition(task.position);
            Fsm.GetFsmFloat("X").Value = pos.x;
            Fsm.GetFsmFloat("Y").Value = pos.y;

            Fsm.Event("UI_Toast/Show");
        }
    }


    private Vector2 ConvertPosition(Vector3 mouse)
    {
        // Screen pixels become viewport values from 0 to 1, clamped to the screen; for example, a
        // pointer at 540, 960 on a 1080 by 1920 screen maps to 0.5, 0.5.
        mouse.x = Mathf.Clamp01(mouse.x / Screen.width);
        mouse.y = Mathf.Clamp01(mouse.y / Screen.height);

        var worldPos = uiCamera.ViewportToWorldPoint(mouse);
        var goalPos = new Vector3(worldPos.x, worldPos.y, 0);

        // Expressed in the parent's space, which is the space a child's local position uses.
        var localPos = Fsm.GameObject.transform.parent.InverseTransformPoint(goalPos);

        return new Vector3(localPos.x, localPos.y);
    }


    public static void Show(string msg, string sprite = null)
    {
        taskQueue.Enqueue(new Task
        {
            msg = msg,
            sprite = sprite,
            position = Input.mousePosition
        });
    }


    public static void ShowUseDiamonds(int nums)
    {
        // For 20, this shows -20 with the gems sprite.
        Show("-" + nums, "gems");
    }


    public static void ShowUseCoins(int nums)
    {
        Show("-" + nums, "coins");
    }
}
