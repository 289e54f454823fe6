/*
 * Unity component that holds a list of GameObjects assigned in the Inspector.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;



public class IOSShifter : MonoBehaviour
{

	public GameObject[] disableOnIOS;

	void Start () {

	}
}
