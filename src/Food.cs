/*
 * A dropped food item. Once it comes within 0.1 units of the "mouse_pos" object, it reports itself
 * eaten to FoodManager, leaves the food list and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Food : MonoBehaviour {
  private float speed = 0.1f;
  private float distance;
  private GameObject mousePosObj;
  private bool isStartDestroy = false;

  void Start() {
    mousePosObj = GameObject.Find("mouse_pos");
    distance = 0.1f;
  }
  void Update() {
    if (isStartDestroy) {
      return;
    }
    if (Vector2.Distance (transform.position, mousePosObj.transform.position) < distance) {
      GameObject.FindObjectOfType<FoodManager> ().EatFood ();
      GameObject.FindObjectOfType<FoodManager> ().MinusCurrentFood (gameObject);
      StartCoroutine (DelayDestroy());
    }
  }
  private IEnumerator DelayDestroy() {
    // The flag is set before the wait so Update cannot repeat the eat calls during the delay.
    isStartDestroy = true;
    yield return new WaitForSeconds(0f);
    Destroy (gameObject);
  }
}
