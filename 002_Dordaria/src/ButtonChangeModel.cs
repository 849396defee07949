/*
 * Switches the Live2D model through LAppLive2DManager when this GUITexture button is pressed: by
 * touches that begin on it on Android and iOS, and by mouse clicks on other platforms.
 */
using UnityEngine;

/**
 * ボタンを押した時にモデルを切り替えるサンプル
 */
public class ButtonChangeModel :MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		// Integer division gives a square button one fourteenth of the screen height; for example,
		// a 1080 px tall screen gives 77 px.
		var px = Screen.height/14;
		
		var guiRect = new Rect(0,0,px,px);
		GetComponent<GUITexture>().pixelInset = guiRect;
	}
	
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){

			foreach (var touch in Input.touches) {
				if(GetComponent<GUITexture>().HitTest(touch.position,Camera.main) ){

					if (touch.phase == TouchPhase.Began) {
						LAppLive2DManager.Instance.ChangeModel();
					}
				}
			}
		}
	}

	void OnMouseDown()
	{

		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){
			LAppLive2DManager.Instance.ChangeModel();
		}
	}
}
