/*
 * Lets the user step through an array of car objects, showing one selected car at a time. Right
 * and Left move the index with wrap-around, then ActiveCurrentCar updates the name label and
 * resets every other car to a yaw of 270 degrees. Each frame, Update spins the selected car and
 * eases the root toward that car.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarRotate : MonoBehaviour
{
    public Text CarNameUI;
    public Transform root;
    public GameObject[] cars;
    private int currentCar;
    private Vector3 position;
    public float rotateSpeed=10f;
    
    public void Right()
    {
        currentCar--;
        // Wraps below zero to the last car; with three cars, index 0 becomes 2.
        if (currentCar < 0)
        {
            currentCar = cars.Length - 1;
        }
        ActiveCurrentCar(currentCar);
    }
    public void Left()
    {
        currentCar++;
        if (currentCar > cars.Length-1)
        {
            currentCar = 0;
        }
        ActiveCurrentCar(currentCar);
    }

    public void ActiveCurrentCar(int current)
    { 
        int index = 0;
        float triangleCount = 0f;
         
        foreach (GameObject car in cars)
        {
           
            if (currentCar == index)
            {
                CarNameUI.text = "Vehcile "+(currentCar+1).ToString();
                foreach (Transform t in cars[currentCar].transform)
                {
                    triangleCount += (t.GetComponent<MeshFilter>().mesh.triangles.Length) / 3f;
                }
            }
            else
            {
                cars[index].transform.rotation = Quaternion.Euler(0, 270, 0);
            }
            index++;
        }
    }
    public void Start()
    {
        // The root's starting position is captured once, so Update's target is always offset from
        // it, not from the root's current position.
        position = root.position;
    }
    void Update()
    {
        cars[currentCar].transform.Rotate(0,rotateSpeed*Time.deltaTime,0);
        // Eases the root toward its start position, shifted in z to the selected car's z minus 50,
        // closing a share of the gap each frame that grows with deltaTime.
        root.position = Vector3.Lerp(root.position,position+new Vector3(0,0,cars[currentCar].transform.position.z-50),Time.deltaTime*10);
    }
   
}
