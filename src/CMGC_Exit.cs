/*
 * Quits the application when the exit callback's result string is "1".
 */
using UnityEngine;

public class CMGC_Exit : MonoBehaviour {

	void GameExitCallback(string result){
		if(result=="1"){
	        Debug.Log ("Application Quit.");
	        Application.Quit();
    	}
    }
}
