/*
 * Shows transient messages in the UI text named message_text. Post appends a line unless the text
 * already contains it. Update clears all text once ten seconds pass without a Post.
 */
using UnityEngine;

public class Messages : MonoBehaviour
{
	private float lastPostTime;
	
	public static Messages GET;
	
	private void Awake() {
		Messages.GET = this;	
	}
	
	public void Post(string message) {
		
		// The check skips text that is already shown, so repeated triggers do not stack duplicate
		// lines.
		if (!GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text.Contains(message)) {
			if (GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text.Length == 0) {
				GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text = message;
			} else {
				GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text += "\n" + message;
			}
		}
		
		// Every post restarts the timer, so all shown lines stay until ten seconds after the
		// newest post.
		lastPostTime = 0f;
	}
	
	public void Update() {
		lastPostTime += Time.deltaTime;
		// While the text is empty the timer keeps growing, and the next Post resets it.
		if (lastPostTime >= 10f && GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text.Length > 0) {
			GO.Find("message_text").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
			lastPostTime = 0f;
		}
	}
}
