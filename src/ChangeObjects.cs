/*
 * Activates one GameObject from animeList, chosen by objectNumber counted from one.
 */
using UnityEngine;

public class ChangeObjects : MonoBehaviour {

	public GameObject[] animeList;
	public int objectNumber = 1;

	public void ChangeObject(){
		Debug.Log("ChangeObject : "+ objectNumber +"再生");
		// An objectNumber of 0, or one past the list length, falls outside the list and only logs
		// a warning.
		int index = objectNumber - 1;
		if(0 <= index && index < animeList.Length)
		{
			animeList[index].SetActive(true);
		}
		else
		{
			Debug.LogWarning(string.Format("Invalid objectNum={0}",objectNumber));
		}
	}
}
