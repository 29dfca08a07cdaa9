/*
 * Input panel for a data transfer code. It strips line breaks typed into the field and passes the
 * text to DataTransferManager on OK. It destroys itself on either OK or cancel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DataTransferCodeInputPanel : MonoBehaviour {

    public InputField inputField;

    public void OnTextChange () {
        if (inputField.text.Contains ("\r") || inputField.text.Contains ("\n")) {
            inputField.text = inputField.text.Replace ("\r", string.Empty).Replace ("\n", string.Empty);
            StartCoroutine (DeselectInputField ());            
        }
    }

    /// <summary>
    /// Turning the field off for one frame and back on makes it drop its focus after a line break
    /// was typed.
    /// </summary>
    IEnumerator DeselectInputField () {
        yield return null;
        inputField.gameObject.SetActive (false);
        yield return null;
        inputField.gameObject.SetActive (true);
    }

    public void OnButtonClick (string buttonName) {
        switch (buttonName) {
        case "ok":
            FindObjectOfType<DataTransferManager> ().GetData (inputField.text);
            Destroy (gameObject);
            break;
        case "cancel":
            Destroy (gameObject);
            break;
        }
    }
}
