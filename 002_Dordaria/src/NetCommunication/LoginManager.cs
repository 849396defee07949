/*
 * Runs a login and registration screen. Update enables each submit button only while its fields
 * are filled. Login and Register start coroutines that percent-encode the typed text, send it as
 * query parameters to GlobalConstants.db_url and read the JSON reply with LitJson. Login writes
 * the toggles and username to preferences, and Test_Auto_Login reads them back. A successful login
 * stores the user and token in GlobalConstants and loads the main scene.
 */
using System.Collections;
using System.Text;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.Struct;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.NetCommunication
{
    public class LoginManager : MonoBehaviour
    {
	    public InputField username;
	    public InputField password;
	    public TextMeshProUGUI text;
	    public Button entre;
	    public Scenemanager scenemanager;

	    public InputField rusername;
	    public InputField rpassword;
	    public InputField rrpassword;
	    public TextMeshProUGUI rtext;
	    public Button rentre;

	    public Toggle Save_Account;
	    public Toggle Auto_Login;

	    /// <summary>
	    /// Set by Login before the request and cleared only when a login fails, so clicks are
	    /// ignored while a request is pending and after a success.
	    /// </summary>
	    private bool waiting_callback;

	    private void Update()
	    {
		    // Login needs both fields non-empty; the register button below also needs the
		    // confirmation field.
		    if (username.text.Length == 0 || password.text.Length == 0)
			    entre.interactable = false;
		    else
			    entre.interactable = true;
		    if (rusername.text.Length == 0 || rpassword.text.Length == 0 || rrpassword.text.Length == 0)
			    rentre.interactable = false;
		    else
			    rentre.interactable = true;
	    }

	    /// <summary>
	    /// Missing preference keys read as 0, so both toggles start off. With auto-login on, both
	    /// fields are refilled and a login starts at once; otherwise save-account refills only the
	    /// username.
	    /// </summary>
	    public void Test_Auto_Login()
	    {
		    Auto_Login.isOn = PlayerPrefs.GetInt("Auto_Login", 0) == 1;
		    Save_Account.isOn = PlayerPrefs.GetInt("Save_Account", 0) == 1;
		    if (Auto_Login.isOn)
		    {
			    username.text = PlayerPrefs.GetString("Saved_Account", "0");
			    password.text = PlayerPrefs.GetString("Saved_Passport", "0");
			    Login();
		    }
		    else if (Save_Account.isOn)
		    {
			    username.text = PlayerPrefs.GetString("Saved_Account", "0");
		    }
	    }

	    public void Login()
	    {
		    if (waiting_callback) return;
		    // Preferences are written before the request, so they persist even if the login fails.
		    // The password is kept only when auto-login is on.
		    PlayerPrefs.SetInt("Auto_Login", Auto_Login.isOn ? 1 : 0);
		    PlayerPrefs.SetInt("Save_Account", Save_Account.isOn ? 1 : 0);
		    PlayerPrefs.SetString("Saved_Account", username.text);
		    PlayerPrefs.SetString("Saved_Passport", Auto_Login.isOn ? password.text : string.Empty);
		    waiting_callback = true;
			StartCoroutine(StartLogin());
	    }

	    private IEnumerator StartLogin()
	    {
		    string id = string.Empty;
		    string pass = string.Empty;
		    // Each UTF-8 byte becomes '%' plus its hex digits, so "ab" gives %61%62 for the query
		    // string.
		    foreach (var b in new UTF8Encoding().GetBytes(username.text))
		    {
			    id += '%' + b.ToString("X");
		    }
		    foreach (var b in new UTF8Encoding().GetBytes(password.text))
		    {
			    pass += '%' + b.ToString("X");
		    }
		    LoadingManager.Loading("验证用户");
		    text.text = string.Empty;
		    string url = GlobalConstants.db_url + "/user/login.json?user_id=" +id+"&password="+pass;
		    WWW www = new WWW(url);
		    CustomPrint.Q.print("开始登陆" + GlobalConstants.db_url + "/user/login.json?user_id=" + id, CustomPrint.Q.PrintType.Network);
		    yield return www;
		    CustomPrint.Q.print("登陆完毕", CustomPrint.Q.PrintType.Network);
		    try
		    {
			    LoginAnswer answer = JsonMapper.ToObject<LoginAnswer>(www.text);
			    // An error in the reply is thrown so it shares the catch below with parse
			    // failures, and its message picks the text shown.
			    if (answer.error == null)
			    {
				    GlobalConstants.PlayerInfo = answer.user;
				    GlobalConstants.access_token = answer.access_token;
				    GlobalConstants.LocalMode = false;
				    scenemanager.TosceneS("mainscene");
			    }
			    else
				    throw new System.Exception(answer.error);
		    }
		    catch (System.Exception e)
		    {
			    switch (e.Message)
			    {
				    case "no_user":
					    text.text = "没有该用户";
					    break;
				    case "error_password":
					    text.text = "密码错误";
					    break;
				    // An empty message is reported as a failed connection.
				    case "":
					    text.text = "无法连接服务器";
					    break;
				    default:
					    text.text = "未知错误";
					    break;
			    }
			    waiting_callback = false;
		    }
	        // Reached on both paths because the catch does not rethrow, so the loading entry
	        // opened above is closed.
	        LoadingManager.Loadfinish("验证用户");
		}

	    public void Register()
	    {
		    // Mismatched passwords stop here before any request is sent.
		    if (rpassword.text != rrpassword.text)
		    {
			    rtext.text = "两次密码不一致";
			    return;
		    }
			StartCoroutine(StartRegister());
	    }

	    /// <summary>
	    /// Login reply read by JsonMapper; error is null on success.
	    /// </summary>
	    public struct LoginAnswer
	    {
		    public PlayerMainInfo user;
		    public string access_token;
		    public string error;
	    }

	    private IEnumerator StartRegister()
	    {
		    string id = string.Empty;
		    string pass = string.Empty;
		    foreach (var b in new UTF8Encoding().GetBytes(rusername.text))
		    {
			    id += '%' + b.ToString("X");
		    }
		    foreach (var b in new UTF8Encoding().GetBytes(rpassword.text))
		    {
			    pass += '%' + b.ToString("X");
		    }
		    LoadingManager.Loading("新用户注册");
		    text.text= string.Empty;
			// The encoded username is sent as both user_id and name.
			WWW www = new WWW(GlobalConstants.db_url + "/user/register.json?user_id=" + id + "&password=" + pass + "&name=" + id);
			CustomPrint.Q.print(GlobalConstants.db_url + "/user/register.json?user_id=" + id + "&name=" + id, CustomPrint.Q.PrintType.Error);
		    yield return www;
		    CustomPrint.Q.print(www.text, CustomPrint.Q.PrintType.Error);
		    // An empty body is reported as a connection failure before any parsing.
		    if (www.text.Length == 0)
		    {
			    rtext.text = "无法连接服务器";
			    LoadingManager.Loadfinish("新用户注册");
			    yield break;
		    }
		    RegisterAnswer answer = JsonMapper.ToObject<RegisterAnswer>(www.text);
		    if (answer.success)
			    rtext.text = "注册成功";
		    else
		    {
			    switch (answer.error)
			    {
					case "same_user_id":
						rtext.text = "用户名已存在";
						break;
					default:
						rtext.text = "未知错误";
						break;
				}
		    }
		    LoadingManager.Loadfinish("新用户注册");
		}

	    /// <summary>
	    /// Registration reply; error is read only when success is false.
	    /// </summary>
	    public struct RegisterAnswer
	    {
		    public bool success;
		    public string error;
	    }
    }
}
