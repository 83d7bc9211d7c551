/*
 * Shows the elevator floor on a TextMesh, starting at 0 and updating on each floor-change event
 * until it is destroyed.
 */
using UnityEngine;

public class ElevatorFloorText : MonoBehaviour
{
	public TextMesh floorText;
	public string format = "{0:0}";
	
    void Start()
    {
		OnElevatorFloorChanged(0);
		ElevatorLevelManager.OnElevatorFloorChange += OnElevatorFloorChanged;
    }

    public void OnElevatorFloorChanged(int floor)
    {
		floorText.text = string.Format(format, floor);
    }
	
	void OnDestroy()
	{
		ElevatorLevelManager.OnElevatorFloorChange -= OnElevatorFloorChanged;
	}
}
