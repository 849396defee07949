/*
 * Prepares the title screen on its first frame. It shows the local version label and adds a
 * download prompt when that label differs from the server version label. It then picks a random
 * background with its matching effect sprite, starts the music and tries an automatic login.
 */
using Dordaria.NetCommunication;
using UnityEngine;
using UnityEngine.UI;
using Dordaria.Audio;
using TMPro;

namespace Dordaria.Other.SceneInitialiser
{
    public class TitreInitialiser : MonoBehaviour
    {
        public Image body;
        public Image effect1;
        public Image effect2;
        public Sprite[] sprite;
        public Sprite[] sprite2;
        public Custom_AudioSource bgm;
        public LoginManager loginManager;
        public TextMeshProUGUI Version;
        public TextMeshProUGUI ServerVersion;


        // Start is called before the first frame update
        void Start()
        {
            Version.text = "V18.9.19.1";
            if (Version.text != ServerVersion.text)
            {
                Version.text += "\n请下载最新版本";
            }

            // One index is used for both arrays, so sprite2 needs at least as many entries as
            // sprite.
            int index = Random.Range(0, sprite.Length);
            body.sprite = sprite[index];
            
            effect2.sprite = effect1.sprite = sprite2[index];
            bgm.Play();

            loginManager.Test_Auto_Login();

            
        }
    }
}
