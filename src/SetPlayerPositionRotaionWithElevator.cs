/*
 * Handles the set-position and set-rotation messages by moving or turning an elevator. It then
 * places the player at the elevator's playerPoint and the allies at alliesPoints, which move along
 * with it.
 */
using com.lanbenex.ufps;
using UnityEngine;

public class SetPlayerPositionRotaionWithElevator : SetPlayerPositionRotaion
{
    public Transform elevator;
    public Transform playerPoint;
    public Transform[] alliesPoints;

    protected Vector3 elevatorDefaultEulerAngles;

    protected override void Awake()
    {
        base.Awake();
        // Each rotation message is added to these saved starting angles, so it sets an absolute
        // turn rather than adding to the previous one.
        elevatorDefaultEulerAngles = elevator.eulerAngles;
    }

    protected override void Start()
    {
        base.Start();

        AlliesController.Instance.SetAlliesPositions(alliesPoints);
    }

    protected override void OnMessage_SetPlayerPosition(Vector3 position)
    {
        elevator.position = position;

        // The player goes to playerPoint after the elevator has moved, not to the message position
        // itself.
        Player.Position.Set(playerPoint.position);

        AlliesController.Instance.SetAlliesPositions(alliesPoints);
    }

    protected override void OnMessage_SetPlayerRotation(Quaternion rotation)
    {
        var eulerAngles = rotation.eulerAngles;
        elevator.eulerAngles = elevatorDefaultEulerAngles + eulerAngles;

        Player.Position.Set(playerPoint.position);
        // The player takes the x and y of playerPoint's euler angles; the roll is dropped by the
        // Vector2 cast.
        Player.Rotation.Set((Vector2)playerPoint.eulerAngles);

        AlliesController.Instance.SetAlliesPositions(alliesPoints);
    }
}
