using UnityEngine;

/// <summary>
/// A letter pickup: WordProgress.SetLetters shows on it the letter the word needs next.
/// </summary>
public class FloatingLetter : Coin4 {

	/// <summary>
	/// One child per letter index of GameController.wordArray: A, C, E, G, I, N, R, W, D.
	/// </summary>
	public GameObject[] letters;

	public void SetLetter(int letterIndex) {
		for(int i = 0; i < letters.Length; i++) {
			letters[i].SetActive(i == letterIndex);
		}
	}
}
