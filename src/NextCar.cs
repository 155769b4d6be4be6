/*
 * Draws two IMGUI buttons: one cycles which object in cars is active, so one car is shown at a
 * time, and the other opens the MafiaCity scene.
 */
using UnityEngine;

public class NextCar : MonoBehaviour {

    public GameObject[] cars;
    private int i;


    void OnGUI()
    {
        if (GUI.Button(new Rect((Screen.width / 2) - 100, Screen.height-70, 200, 50), "ChangeCar"))
        {
            SelectNext();
        }

        if (GUI.Button(new Rect(100, 70, 200, 50), "Go to City"))
        {
            clickStart();
        }
    }  

	void Start ()
    {
        // Hides every car and then shows the first, so cars must hold at least one element.
        for(i = 0; i <= cars.Length-1; i++)
        {
            cars[i].gameObject.SetActive(false);
        }

        cars[0].gameObject.SetActive(true);

        // i serves as both the loop counter and the current selection, so it is reset to the first
        // car.
        i = 0;
    }

    void Update ()
    {
	
	}

    void SelectNext()
    {
        cars[i].gameObject.SetActive(false);

        // Wraps around at the end: with three cars, index 2 goes back to 0.
        if (i == cars.Length-1)
        {
            i = 0;
        }
        else
        {
            i++;
        }
        cars[i].gameObject.SetActive(true);
    }

    public void clickStart()
    {
        TransitionManager.Instance.navigateToScene("MafiaCity");
    }
}
