/*
 * Shows a serial-key entry screen and hides itself at once if the key stored in PlayerPrefs passes
 * SerialKey.Validate. Update formats the typed text, blinks a caret and validates the key once 25
 * characters are entered. OnButtonClick then saves a valid key and hides the menu, shows a timed
 * error, or quits.
 */
using UnityEngine;
using Serial;
using System.Security.Cryptography;
using System.Text;


public class CdkeyMenuUI : MonoBehaviour
{
    public bool DEBUG_SKIP_CDKEY = false;

    public UITTFLabel showLabel;
    public UITTFLabel label;
    public UITTFInput input;

    public UITTFLabel title;
    public UISprite[] SP_Button;

    /// <summary>
    /// cdkey是否正确
    /// </summary>
    public bool isCdkeyOk = false;

    bool isShowChar = false;
    float mTwinkleTime = 0f;

    string mCdkey;
    byte[] mPasswordByte;
    bool mIsError = false;
    float mErrorTime;

    void Awake()
    {
        string password = "YOUR_SERIAL_KEY_PASSWORD";
        // Awake and CheckCdkey pass these UTF-16 bytes to every Validate call.
        mPasswordByte = Encoding.Unicode.GetBytes(password);

        // OnButtonClick writes this same PlayerPrefs key. An empty or failing stored key leaves
        // the menu active; a passing one accepts the key and hides the menu with no input.
        string key = PlayerPrefs.GetString("Store Game CDKEY");
        if (!string.IsNullOrEmpty(key) && SerialKey.Validate(key, mPasswordByte))
        {
            mCdkey = key;
            isCdkeyOk = true;
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsError)
        {
            // The error title set by OnButtonClick lasts mErrorTime seconds, then the prompt text
            // and its colour come back.
            mErrorTime -= Timer.deltaTime;
            if (mErrorTime <= 0f)
            {
                mIsError = false;
                title.text = "請輸入25位序號";
                title.color = new Color32(53, 0, 0, 255);
            }

        }

        string c = input.text;
        string sk = string.Empty;
        // Inserts a dash after every fifth character except the 25th, so 25 characters ABCDE…UVWXY
        // become ABCDE-FGHIJ-KLMNO-PQRST-UVWXY, 29 characters long.
        for (int i = 0; i < c.Length; i++)
        {
            char c2 = c[i];
            sk += c2;
            if (i != 0
                && i != 24
                && i % 5 == 4)
            {
                sk += '-';
            }
        }

        if (input.selected)
        {

            if (c.Length < 25)
            {
                if (isShowChar)
                {
                    showLabel.text = sk + input.caratChar;
                }
                else
                {
                    showLabel.text = sk + " ";
                }
            }
            else
            {
                showLabel.text = sk;
                // Substring(0, 29) keeps the first 25 typed characters with their four dashes, so
                // any extra typed characters are ignored. While the field stays focused and full,
                // the key is validated again every frame.
                mCdkey = sk.Substring(0, 29);
                CheckCdkey();
            }
        }
        else
        {
            showLabel.text = sk;
        }

        mTwinkleTime += Time.deltaTime;

        // The caret blinks by flipping every half second. While it is off, a space is shown in its
        // place.
        if (mTwinkleTime > 0.5f)
        {
            mTwinkleTime = 0f;
            isShowChar = !isShowChar;
        }
    }

    bool CheckCdkey()
    {
        isCdkeyOk = SerialKey.Validate(mCdkey, mPasswordByte);
        return isCdkeyOk;
    }

    void OnButtonClick(GameObject go)
    {
        if (go == SP_Button[0].gameObject)
        {
            if (isCdkeyOk)
            {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                PlayerPrefs.SetString("Store Game CDKEY", mCdkey);
                gameObject.SetActive(false);
            }
            else
            {
                mIsError = true;
                mErrorTime = 3f;
                title.text = "密碼錯誤，重新輸入";
                title.color = Color.red;
            }


        }
        else
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
            Application.Quit();
        }
    }
}
