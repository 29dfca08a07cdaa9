/*
 * Edits the player's name. The field is filled with the current name at Start. "ok" saves the text
 * through Player and destroys the panel, "cancel" destroys it without saving, and any other button
 * name does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class NameInputPanel : MonoBehaviour {
    public InputField inputField;
	
	// Use this for initialization
	void Start () {
		inputField.text = FindObjectOfType<Player>().GetPlayerName();
	}
    
    public void OnTextChange()
    {
        if (inputField.text.Contains("\r") || inputField.text.Contains("\n"))
        {
            // Removing line breaks keeps the name on one line, and pressing Enter also ends
            // editing.
            inputField.text = inputField.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            StartCoroutine(DeselectInputField());
        }
    }
    
    /// <summary>
    /// Turning the field's object off and back on across two frames ends editing, which takes the
    /// focus off the field.
    /// </summary>
    private IEnumerator DeselectInputField()
    {
        yield return null;
        inputField.gameObject.SetActive(false);
        yield return null;
        inputField.gameObject.SetActive(true);
    }
    
    public void OnButtonClick(string buttonName)
    {
        switch (buttonName)
        {
            case "ok":
                FindObjectOfType<Player>().SetPlayerName(inputField.text);
                Destroy(this.gameObject);
                break;
            
            case "cancel":
                Destroy(this.gameObject);
                break;
        }
    }
}
