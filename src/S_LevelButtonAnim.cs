/*
 * Highlights one button at a time, without end. Each button in listOfBtn gets its Animator enabled
 * and its Fire and Glow children shown for two seconds. They are then switched off before the next
 * button takes its turn, wrapping back to the first after the last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_LevelButtonAnim : MonoBehaviour
{
	public GameObject[] listOfBtn;
	Animator[] _listOfBtnAnim;
	GameObject[] _listOfBtnFire;
	GameObject[] _listOfBtnGlow;
	

	int _currentIndex = 0;
	int _maxIndex;

    void Start()
    {
		_maxIndex = listOfBtn.Length;

		_listOfBtnAnim = new Animator[listOfBtn.Length];
		_listOfBtnFire = new GameObject[listOfBtn.Length];
		_listOfBtnGlow = new GameObject[listOfBtn.Length];
		for ( int i = 0; i< listOfBtn.Length; i++)
		{
			_listOfBtnAnim [i] = listOfBtn[i].GetComponent<Animator>();
 			_listOfBtnFire [i] = listOfBtn[i].transform.Find("Fire").gameObject;
 			_listOfBtnGlow [i] = listOfBtn[i].transform.Find("Glow").gameObject;
			// Only the Animators are switched off here; Fire and Glow keep whatever active state
			// the scene gives them until their turn ends.
			_listOfBtnAnim [i].enabled = false;
		}

		StartCoroutine(loopThroughAnim());
    }

	IEnumerator loopThroughAnim()
	{
		while (true)
		{
			_listOfBtnAnim [_currentIndex].enabled = true;
			_listOfBtnFire [_currentIndex].SetActive(true);
			_listOfBtnGlow [_currentIndex].SetActive(true);

			yield return new WaitForSeconds(2);

			_listOfBtnAnim [_currentIndex].enabled = false;
			_listOfBtnFire [_currentIndex].SetActive(false);
			_listOfBtnGlow [_currentIndex].SetActive(false);
			_currentIndex++;
			
			if (_currentIndex >= _maxIndex)
			{
				_currentIndex = 0;
			}
		}
	}
}
