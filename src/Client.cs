/*
 * Keeps one persistent object that opens an encrypted session with the server and sends account
 * and purchase requests through it. HandShake posts a fresh RSA public key, laid out by
 * ConvertPublicKey and AppendLength, and SuccessHandShake takes back a token and an RSA-encrypted
 * AES key, builds rm, sets state, then creates an account or fetches user info. Each request
 * method goes through Send, which adds the stored login_hash and user_id, encrypts the JSON with
 * Encrypt and posts it with the token. SuccessSendServer decrypts the reply for the caller's
 * Receiver, and errors or timeouts reach it as status NG.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UniRx;
using MiniJSON;

/// <summary>
/// サーバーとの通信を行う
/// </summary>
public class Client : MonoBehaviour {
    private const byte INTEGER = 0x02;
    private const byte SEQUENCE = 0x30;
    private const byte BIT_STRING = 0x03;
    private const byte OCTET_STRING = 0x04;
    /// <summary>
    /// Start while a handshake is in flight, Success once the AES key is installed, Error when the
    /// handshake request fails; IsReady returns it.
    /// </summary>
    private ServerState state;
    /// <summary>
    /// Static, so it outlives the instance; Send posts it with every encrypted request, and it
    /// stays null until a handshake reply carries one.
    /// </summary>
    private static string token;

    private static byte[] key;
    /// <summary>
    /// Built in SuccessHandShake; Encrypt and Decrypt dereference it, so they throw
    /// NullReferenceException until a handshake has succeeded.
    /// </summary>
    private RijndaelManaged rm;

    /// <summary>
    /// Callback for Send results; SuccessSendServer and ErrorSendServer both hand it a dictionary
    /// that holds a status entry.
    /// </summary>
    public delegate void Receiver(IDictionary response);

    private static Client instance = null;
    private static string apiUrl = System.Environment.GetEnvironmentVariable("API_URL") ?? "https://api-server.example/museum/public/";
    private static string loginPath = "login/handshake";
    private static string createAccountPath = "account/create";
    private static string getUserInfoPath = "account/getUserInfo";
    private static string createAppPurchaseDataPath = "account/createAppPurchaseData";
    private static string createGooglePurchaseDataPath = "account/createGooglePurchaseData";
    private static string setClientStatusNotAdPath = "account/setClientStatusNotAd";
    private static string setMagatamaCountPath = "account/setMagatamaCount";
    /// <summary>
    /// Base64 text decoded into rm.IV whenever a session key is installed.
    /// </summary>
    private static string iv = "ZXNxdWFkcmFlc3F1YWRyYQ==";
    /// <summary>
    /// Inserted verbatim by ConvertPublicKey in front of the BIT STRING.
    /// </summary>
    private static byte[] RSA_OID = new byte[] { 0x30, 0x0d, 0x06, 0x09, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01, 0x05, 0x00 };

    // Awake is called when the script instance is being loaded
    private void Awake() {
        // The first instance becomes the shared one and survives scene loads; any later copy
        // destroys its own GameObject.
        if ( instance == null) {
            instance = this;
            DontDestroyOnLoad( gameObject);
        } else {
            Destroy( gameObject);
        }
    }
        
    public static Client GetInstance() {
        return instance;
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start() {
        // Fires once, one second after start: if the first handshake has already failed, it is
        // retried.
        Observable
            .Timer( TimeSpan.FromSeconds( 1))
            .Subscribe(_ => {
                if ( state == ServerState.Error) {
                    RetryHandShake();
                }
            });
        state = ServerState.Start;
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + loginPath;
        HandShake( url, data);
    }

    /// <summary>
    /// Public so other code can restart the session; it repeats the handshake Start performs, with
    /// a new RSA key pair.
    /// </summary>
    public void RetryHandShake() {
        state = ServerState.Start;
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + loginPath;
        HandShake( url, data);
    }

    /// <summary>
    /// サーバーの状態
    /// </summary>
    /// <returns>現在のサーバー状態</returns>
    public ServerState IsReady() {
        return state;
    }
        
    /// <summary>
    /// アカウント作成
    /// </summary>
    public bool CreateAccount( Receiver receiver) {
        // Four random bytes become a non-negative int to salt the device identifier.
        byte[] randBytes = new byte[4];
        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        rng.GetBytes(randBytes);
        // Masking clears the sign bit: bytes reading as -5 (0xFFFFFFFB) become 0x7FFFFFFB,
        // 2147483643.
        int rand = BitConverter.ToInt32(randBytes, 0) & int.MaxValue;
        // The number is appended in decimal, so the same device gives a different hash on each
        // call.
        byte[] targetByte = Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + rand);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] dataMD5 = md5.ComputeHash(targetByte);

        string resultString ="";
        // Each of the 16 MD5 bytes becomes two lowercase hex digits, 32 characters in all.
        for(int i=0; i<dataMD5.Length; i++){
            resultString +=Convert.ToString(dataMD5[i], 16).PadLeft(2,'0');
        }

        string hash = resultString.PadLeft(32,'0');

        Dictionary<string, string> param = new Dictionary<string, string>();
        // Because login_hash is already present, Send keeps this fresh hash instead of adding a
        // stored one.
        param.Add( "login_hash", hash);
        string url = apiUrl + createAccountPath;
        Send( url, param, receiver);
        return true;
    }
        
    /// <summary>
    /// ユーザ情報取得
    /// </summary>
    public bool GetUserInfo( Receiver receiver) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        string url = apiUrl + getUserInfoPath;
        Send( url, param, receiver);
        return true;
    }

    /// <summary>
    /// 購入データ作成
    /// </summary>
    public bool CreateAppPurchaseData(string product_id, string receipt, Receiver receiver) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add( "product_id", product_id);
        param.Add( "receipt", receipt);
        string url = apiUrl + createAppPurchaseDataPath;
        Send( url, param, receiver);
        return true;
    }

    /// <summary>
    /// Google購入データ作成
    /// </summary>
    public bool CreateGooglePurchaseData(string product_id, string order_id, string signature, string signedData, Receiver receiver) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add( "product_id", product_id);
        param.Add( "order_id", order_id);
        param.Add( "signature", signature);
        param.Add( "signedData", signedData);
        string url = apiUrl + createGooglePurchaseDataPath;
        Send( url, param, receiver);
        return true;
    }

    /// <summary>
    /// 勾玉数設定
    /// </summary>
    public bool SetMagatamaCount(string magatama, Receiver receiver) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        Debug.Log("magatama:" + magatama);
        param.Add( "magatama", magatama);
        string url = apiUrl + setMagatamaCountPath;
        Send( url, param, receiver);
        return true;
    }

    /// <summary>
    /// 広告表示フェイルセーフ(非課金ユーザー用)
    /// </summary>
    public bool SetClientStatusNotAd( Receiver receiver) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        string url = apiUrl + setClientStatusNotAdPath;
        Send( url, param, receiver);
        return true;
    }

    /// <summary>
    /// The token and data entries are read independently; if data is missing, state stays Start and
    /// no account call follows.
    /// </summary>
    private void SuccessHandShake( RSACryptoServiceProvider rsa, string x) {
        IDictionary tmp = Json.Deserialize( x) as Dictionary<string, object>;

        if ( tmp.Contains( "token")) {
            token = (string)tmp[ "token"];
            Debug.Log( "token received");
        }

        if ( tmp.Contains( "data")) {
            byte[] bytes = Convert.FromBase64String( (string)tmp[ "data"]);
            // false selects PKCS#1 v1.5 padding; decryption needs the private half of the rsa made
            // in HandShake, which is why the lambda captures it.
            byte[] target = rsa.Decrypt( bytes, false);
            string key_base64 = System.Text.Encoding.UTF8.GetString( target);

            // The decrypted bytes are themselves Base64 text, so a second decode gives the raw AES
            // key.
            key = Convert.FromBase64String( key_base64);
            this.rm = new RijndaelManaged();
            rm.Padding = PaddingMode.PKCS7;
            rm.Mode = CipherMode.CBC;
            rm.KeySize = 128;
            rm.BlockSize = 128;
            rm.Key = key;
            rm.IV = Convert.FromBase64String( iv);

            state = ServerState.Success;
            Debug.Log( "Login Success");


            // No stored user_id means no account yet, so one is created; otherwise the server's
            // user info is synced.
            if( !PlayerPrefs.HasKey("user_id")) {
                CreateAccount( CreateAccountSuccess);
            } else {
                GetUserInfo(GetUserInfoSuccess);
            }
        }
    }

    /// <summary>
    /// Runs on a network error or the 30-second timeout; it discards this handshake's key pair,
    /// marks Error so the Start timer or RetryHandShake can try again, and removes the Loading
    /// object.
    /// </summary>
    private void ErrorHandShake( RSACryptoServiceProvider rsa, Exception ex) {
        rsa.PersistKeyInCsp = false;
        rsa.Clear();
        state = ServerState.Error;
        Debug.Log( "Login Error:" + ex);

        if( null != GameObject.Find("Loading")){
            Destroy(GameObject.Find("Loading"));
        }
    }

    private void HandShake( string url, Dictionary<string, string> data) {
        try {
            // A new key pair per handshake; only its public half leaves the client.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField( "encrypt", "no");
            wwwForm.AddField( "public_key", ConvertPublicKey( rsa.ExportParameters( false)));
            Debug.Log( url + "?" + Encoding.UTF8.GetString( wwwForm.data));

            // Timeout turns a reply slower than 30 seconds into a TimeoutException delivered to
            // ErrorHandShake.
            Observable.Timeout(ObservableWWW.Post( url, wwwForm), TimeSpan.FromSeconds(30))
            .Subscribe(
                (string x) => SuccessHandShake( rsa, x),
                (Exception ex) => ErrorHandShake( rsa, ex)
            );
        } catch ( ArgumentNullException) {
            // Only ArgumentNullException is caught; it marks the handshake failed without going
            // through ErrorHandShake.
            state = ServerState.Error;
        }
    }

    private void SuccessSendServer( string x, Receiver receiver) {
        Debug.Log(string.Empty + x);
        // The outer reply is plain JSON; only its data entry is encrypted.
        IDictionary tmp = Json.Deserialize( x) as Dictionary<string, object>;
        IDictionary response = new Dictionary<string, object>();

        if ( tmp.Contains("status")) {
            response.Add( "status", (string)tmp[ "status"]);
            if ( tmp.Contains( "data")) {
                Debug.Log( "data received");
                // data is AES-encrypted JSON whose keys are merged next to status, so a decrypted
                // key named status would make Add throw ArgumentException.
                IDictionary data = Json.Deserialize( Decrypt( (string)tmp[ "data"])) as IDictionary;
                if ( data != null) {
                    foreach (string y in data.Keys) {
                        response.Add( y, data[ y]);
                    }
                }
            }
        } else {
            // A reply without status is reported as NG, the same as a network failure.
            response.Add( "status", "NG");
        }

        // Removed on success and on error alike, before the receiver runs.
        if( null != GameObject.Find("Loading")){
            Destroy(GameObject.Find("Loading"));
        }

        receiver( response);
    }

    private void ErrorSendServer( Exception ex, Receiver receiver) {
        // Network errors and timeouts both land here, and the receiver gets only status NG.
        Debug.LogError(ex);

        if( null != GameObject.Find("Loading")){
            Destroy(GameObject.Find("Loading"));
        }

        IDictionary data = new Dictionary<string, object>();
        data.Add( "status", "NG");
        receiver(data);
    }

    private void Send( string url, Dictionary<string, string> data, Receiver receiver) {
        // Adds to the caller's dictionary, so the stored values travel inside the encrypted JSON
        // rather than as plain form fields.
        if ( !data.ContainsKey( "login_hash") && PlayerPrefs.HasKey( "login_hash")) {
            data.Add( "login_hash", PlayerPrefs.GetString( "login_hash"));
        }
        if ( !data.ContainsKey( "user_id") && PlayerPrefs.HasKey( "user_id")) {
            data.Add( "user_id", PlayerPrefs.GetString( "user_id"));
        }

        string json = MiniJSON.Json.Serialize(data);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField( "encrypt", "yes");
        wwwForm.AddField( "token", token);
        // Requires a completed handshake: Encrypt uses rm.
        wwwForm.AddField( "data", Encrypt( json));
        Debug.Log ("Send");
        Debug.Log( url);

        Observable.Timeout(ObservableWWW.Post( url, wwwForm), TimeSpan.FromSeconds(30))
            .Subscribe(
                (string x) => SuccessSendServer( x, receiver),
                (Exception ex) => ErrorSendServer( ex, receiver)
            );
    }

    public string Encrypt( string plain) {
        // Empty input is returned as an empty string without encryption.
        if ( plain == string.Empty) {
            return string.Empty;
        }
        byte[] encrypted;
        using (MemoryStream mStream = new MemoryStream())     {
            ICryptoTransform encryptor = rm.CreateEncryptor(rm.Key, rm.IV);
            using (CryptoStream ctStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write))     {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                ctStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the PKCS7-padded last block, so ToArray must come after
                // it; 5 bytes of text become one 16-byte block, 16 bytes become two.
                ctStream.FlushFinalBlock();
                encrypted = mStream.ToArray();
            }
        }
        return Convert.ToBase64String(encrypted);
    }

    public string Decrypt( string encrypted) {
        // Mirrors Encrypt's empty case.
        if ( encrypted == string.Empty) {
            return string.Empty;
        }

        // Base64 decode, then AES decrypt with the same key and IV as Encrypt, read back as UTF-8
        // text.
        using (MemoryStream mStream = new MemoryStream( Convert.FromBase64String(encrypted)))     {
            ICryptoTransform decryptor = rm.CreateDecryptor(rm.Key, rm.IV);
            using (CryptoStream ctStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Read))     {
                using (StreamReader reader = new StreamReader(ctStream)) {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    private static string ToHexString(byte[] data) {
        StringBuilder sb = new StringBuilder();
        foreach (var b in data) {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// RSAParameters -> 公開鍵に変換
    /// </summary>
    private static string ConvertPublicKey( RSAParameters param) {
        // Builds the encoding from the innermost field outward: every step inserts at index 0, so
        // each length covers what is already built and lands in front of it. For a 128-byte
        // modulus and 3-byte exponent the INTEGERs take 136 bytes, the SEQUENCE 139, the BIT
        // STRING content 140 and its whole 143, and the outer SEQUENCE wraps 158 bytes, 161 in
        // all.
        List<byte> tmp = new List<byte>();
        tmp.InsertRange( 0, param.Exponent);		    //publicExponent
        // Short-form length: tmp holds only the exponent here, so a 3-byte exponent writes 0x03.
        tmp.Insert( 0, (byte)tmp.Count);			    //length
        tmp.Insert( 0, INTEGER);                        //INTEGERのタグ挿入
        tmp.InsertRange( 0, param.Modulus);			    //Modulus
        // A 128-byte modulus gets 0x81 0x80.
        AppendLength( ref tmp, param.Modulus.Length);   //長さを入れる
        tmp.Insert( 0, INTEGER);                        //INTEGERのタグ挿入
        // Covers both INTEGERs, 136 bytes in the example, giving 0x81 0x88.
        AppendLength( ref tmp, tmp.Count);              //長さを入れる
        tmp.Insert( 0, SEQUENCE);                       //SEQUENCEのタグ挿入
        // Unused-bits byte of the BIT STRING, counted inside its length.
        tmp.Insert( 0, 0x00);                           //BIT_STRING調整
        AppendLength( ref tmp, tmp.Count);              //長さを入れる
        tmp.Insert( 0, BIT_STRING);                     //BIT_STRINGのタグ挿入
        tmp.InsertRange( 0, RSA_OID);                   //RSA_OIDのデータ挿入
        // Covers the OID block plus the BIT STRING, 158 bytes in the example.
        AppendLength( ref tmp, tmp.Count);              //長さを入れる
        tmp.Insert( 0, SEQUENCE);                       //SEQUENCEのタグ挿入
        return Convert.ToBase64String( tmp.ToArray());
    }

    /// <summary>
    /// RSAParameters -> 秘密鍵に変換
    /// </summary>
    private static string ConvertPrivateKey( RSAParameters param) {
        List<byte> tmp = new List<byte>();
        tmp.InsertRange( 0, param.InverseQ);            //InverseQ
        AppendLength( ref tmp, param.InverseQ.Length);  //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.DQ);			        //DQ
        AppendLength( ref tmp, param.DQ.Length);        //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.DP);			        //DP
        AppendLength( ref tmp, param.DP.Length);        //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.Q);			        //Q
        AppendLength( ref tmp, param.Q.Length);         //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.P);			        //P
        AppendLength( ref tmp, param.P.Length);         //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.D);			        //D
        AppendLength( ref tmp, param.D.Length);         //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.Exponent);		    //Exponent
        AppendLength( ref tmp, param.Exponent.Length);  //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.InsertRange( 0, param.Modulus);			    //Modulus
        AppendLength( ref tmp, param.Modulus.Length);   //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        tmp.Insert( 0, 0x00);                           //不明一バイト
        AppendLength( ref tmp, 1);                      //length
        tmp.Insert( 0, INTEGER);                        //タグ挿入
        AppendLength( ref tmp, tmp.Count);              //length
        tmp.Insert( 0, SEQUENCE);                       //タグ挿入
        return Convert.ToBase64String( tmp.ToArray());
    }

    /// <summary>
    /// List<byte>の前にレングスを挿入
    /// </summary>
    private static void AppendLength( ref List<byte> arrBinaryData, int nLen) {
        // Prepends a long-form length: one byte after 0x81 up to 0xff, else two big-endian bytes
        // after 0x82, so 300 becomes 0x82 0x01 0x2C. Call it after the content is in place and
        // before its tag; lengths above 0xffff make Convert.ToByte throw OverflowException.
        if ( nLen <= 0xff) {
            arrBinaryData.Insert( 0, Convert.ToByte( nLen));
            arrBinaryData.Insert( 0, 0x81);
        } else {
            arrBinaryData.Insert( 0, Convert.ToByte( nLen % 0x0100));
            arrBinaryData.Insert( 0, Convert.ToByte( nLen / 0x0100));
            arrBinaryData.Insert( 0, 0x82);
        }
    }

    /// <summary>
    /// アカウント作成通信成功
    /// </summary>
    public void CreateAccountSuccess(IDictionary response) {
        // Saves the server-issued login_hash and user_id; Send attaches them to later requests,
        // and a stored user_id makes the next successful handshake fetch user info instead of
        // creating an account.
        if ((string)response[ "status"] == "NG") {
            return;
        }

        Debug.Log("user_id:" + (string)response[ "user_id"]);
        PlayerPrefs.SetString("login_hash", (string)response[ "login_hash"]);
        PlayerPrefs.SetString("user_id", (string)response[ "user_id"]);
    }

    /// <summary>
    /// ユーザ情報取得通信成功
    /// </summary>
    private void GetUserInfoSuccess( IDictionary response) {
        // Syncs the paid magatama count and ad-removal state from the server.
        if ( (string)response[ "status"] == "NG") {
            Debug.Log( "ng");
            return;
        }

        // magatama arrives as a string; int.Parse throws FormatException on a non-numeric value.
        if ( GameData.Instance.GetPayMagatama() != int.Parse( (string)response[ "magatama"])) {
            GameData.Instance.SetPayMagatama( int.Parse( (string)response[ "magatama"]));
        }

        // Only the string "1" turns ad removal on; any other value leaves IsPurchaseAds as it was.
        if ( ((string)response[ "ads"]).Equals("1")) {
            GameData.Instance.IsPurchaseAds = true;

            // The save button and banner are updated only if their objects exist in the current
            // scene.
            if ( null != GameObject.Find("UICanvas") &&
                null != GameObject.Find("UICanvas").GetComponent<UIManager>()) {
                GameObject.Find("UICanvas").GetComponent<UIManager>().SetSaveBtn();
            }

            if ( null != GameObject.Find("AdfurikunUtility")) {
                GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().HideAdfurikunBannerAd(0);
            }
        }
    }
}
