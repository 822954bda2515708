/*
 * Builds the credits at start. Each non-blank line of the text asset becomes an inactive copy of
 * the normal or highlighted label under root, placed one line spacing below the line before it. A
 * ScrollUp on root, if present, is then given its end height and total size.
 */
using UnityEngine;

public class UICreditsCreator : MonoBehaviour {
	
	public Camera guiCamera;	
	public TextAsset credits;
	public UILabel normalText;
	public UILabel highlightedText;
	public Transform root;
	public float lineSpacing = 10;

	// Use this for initialization
	void Start () {		
		
		string[] lines = credits.text.Split('\n');
		float height = 0;
		for(int i=0;i<lines.Length;i++){
			// Lines holding only spaces or a carriage return get no label, but they still move the
			// next line down.
			if(lines[i].Replace(" ",string.Empty).Replace("\r",string.Empty) != string.Empty){
				bool highlighted = false;
				// A line containing "#h " is highlighted, and that marker is removed from its
				// text.
				if(lines[i].Contains("#h "))
				{
					highlighted = true;
					lines[i] = lines[i].Replace("#h ",string.Empty);
				}
				NewText(lines[i],height, highlighted);
			}
			height -=  lineSpacing;
		}
		
		ScrollUp scroll = root.GetComponent<ScrollUp>();
		if(scroll){
			// finalY is the world y of the camera's top edge, and size counts every line, blank
			// ones included.
			scroll.finalY = guiCamera.ScreenToWorldPoint( new Vector3(0,guiCamera.pixelHeight,0)).y;
			scroll.size = lines.Length * lineSpacing;
		}
		
	}
	
	
	void NewText(string text, float height, bool highlighted){
		
		GameObject goToInstance = highlighted ? highlightedText.gameObject : normalText.gameObject;	
		
		Vector3 position = new Vector3(root.position.x, root.position.y + height, root.position.z);
		
		GameObject newText = (GameObject)Instantiate(goToInstance, position, root.transform.rotation);
		newText.transform.parent = root;
		newText.transform.localRotation = Quaternion.identity;
		newText.transform.localScale = Vector3.one;
		newText.GetComponent<UILabel>().text = text;		
		newText.gameObject.active = false;
	}
}
