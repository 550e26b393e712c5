/*
 * Cycles a label through loading phrases at random intervals, drawing from a shrinking pool so
 * that each phrase appears once per pass before the pool is refilled and reshuffled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingPhrases : MonoBehaviour {
	public UILabel loadingPhrasesLabel;
	public List<string> phrases = new List<string>() { 
		"Polindo Cristais",
		"Convocando Personagens",
		"Estabilizando Portais",
		"Embaralhando Deck",
		"Testando Itens M\u00e1gicos",
		"Provocando Vil\u00f5es",
		"Checando Portal de \u00c1gua",
		"Checando Portal de Ar",
		"Checando Portal de Terra",
		"Preparando Duplas Perfeitas"
	};

	[SerializeField]
	private List<string> usedPhrases;

	// Use this for initialization
	void Start () {
		ChangePhrase();
	}

	void ChangePhrase() {
		loadingPhrasesLabel.text = GetUniqueRandomPhrase() ;

		// Reschedules itself every 0.5 to 2 seconds, so the loop keeps running until OnDestroy
		// cancels it.
		Invoke ("ChangePhrase", Random.Range(0.5F, 2F));
	}

	void OnDestroy() {
		CancelInvoke ("ChangePhrase");
	}

	private string GetUniqueRandomPhrase() {
		if (usedPhrases == null || usedPhrases.Count == 0) {
			ResetUsedPhrases ();
		}

		// If phrases holds duplicates, they are drawn separately, because Remove drops only the
		// first matching entry.
		string phrase = usedPhrases [Random.Range (0, usedPhrases.Count)];

		usedPhrases.Remove (phrase);

		return phrase;
	}

	private void ResetUsedPhrases() {
		usedPhrases = new List<string> (phrases);
		usedPhrases.Shuffle ();
	}




}
