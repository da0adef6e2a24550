/*
 * Scales the object tagged Witch evenly so its height matches the Witch Stub image. For example, a
 * stub 600 tall and a witch 800 tall give a scale of 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class WitchScaleOnStart : MonoBehaviour {

	void Start () {
		GameObject witchStub = GameObject.FindGameObjectWithTag("Witch Stub");
		Image witchStubImage = witchStub.GetComponent<Image>();
		float witchStubH = witchStubImage.rectTransform.rect.height;

		GameObject witch = GameObject.FindGameObjectWithTag("Witch");
		RectTransform witchTransform = witch.GetComponent<RectTransform>();
		float witchH = witchTransform.rect.height;

		float scale = witchStubH / witchH;
		witchTransform.localScale = new Vector3(scale, scale, 1);
		Debug.Log("scale = " + scale);
	}

}
