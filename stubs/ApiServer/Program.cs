// Stand-in for the game's API server that src/Client.cs talks to (handshake, account calls; accounts kept in a file).
// Arguments: PORT ACCOUNTS_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;

// Serves one request at a time on the loopback port. A handshake makes a random AES key, stores it
// under a new random token and returns it encrypted with the RSA public key the client posted.
// Every later call sends that token with AES-CBC data under the fixed shared IV. Call decrypts
// that data to a JSON map, checks user_id and login_hash against the accounts, and updates and
// rewrites the accounts file. Tokens live only in memory, so after a restart calls answer NG until
// a new handshake, and an unknown path gets 404.
string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("API_PORT") ?? "8080";
string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "accounts.json");
byte[] iv = Convert.FromBase64String("ZXNxdWFkcmFlc3F1YWRyYQ==");
var keys = new Dictionary<string, byte[]>();
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };
var accounts = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(file), json) : new Dictionary<string, Account>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"ApiServer listening on http://127.0.0.1:{port}/, accounts in {file}");

while (true) {
    var ctx = listener.GetContext();
    string path = ctx.Request.Url.AbsolutePath.TrimEnd('/'), answer;
    try {
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        var form = HttpUtility.ParseQueryString(body);
        answer = path.EndsWith("/login/handshake") ? HandShake(form["public_key"]) : Call(path, form);
    } catch (Exception ex) {
        Console.Error.WriteLine(ex);
        answer = Serialize(new() { ["status"] = "NG" });
    }
    if (answer == null) ctx.Response.StatusCode = 404;
    Console.WriteLine($"{path} -> {answer}");
    byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
    ctx.Response.ContentType = "application/json; charset=utf-8";
    try {
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    } catch (Exception ex) {
        Console.Error.WriteLine($"{path}: the client hung up before its answer: {ex.Message}");
    }
}

string HandShake(string publicKey) {
    byte[] key = RandomNumberGenerator.GetBytes(16);
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    keys[token] = key;
    using RSA rsa = RSA.Create();
    rsa.ImportParameters(ReadPublicKey(Convert.FromBase64String(Base64(publicKey))));
    byte[] data = rsa.Encrypt(Encoding.UTF8.GetBytes(Convert.ToBase64String(key)), RSAEncryptionPadding.Pkcs1);
    return Serialize(new() { ["status"] = "OK", ["token"] = token, ["data"] = Convert.ToBase64String(data) });
}

// Client.ConvertPublicKey: SEQUENCE { RSA_OID, BIT STRING { 0, SEQUENCE { INTEGER modulus, INTEGER exponent } } }
static RSAParameters ReadPublicKey(byte[] d) {
    int p = 0;
    int Len() { int n = d[p++]; if (n < 0x80) return n; int v = 0; for (int k = n & 0x7f; k > 0; k--) v = v * 256 + d[p++]; return v; }
    byte[] Integer() { p++; int n = Len(); int s = p; p += n; while (n > 1 && d[s] == 0) { s++; n--; } return d[s..(s + n)]; }
    p++; Len();
    p++; int alg = Len(); p += alg;
    p++; Len(); p++;
    p++; Len();
    return new RSAParameters { Modulus = Integer(), Exponent = Integer() };
}

string Call(string path, System.Collections.Specialized.NameValueCollection form) {
    string name = path.Substring(path.LastIndexOf('/', path.LastIndexOf('/') - 1) + 1);
    if (!keys.TryGetValue(form["token"] ?? "", out byte[] key)) return Serialize(new() { ["status"] = "NG" });
    using Aes aes = Aes.Create();
    aes.Key = key;
    string plain = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(Base64(form["data"])), iv));
    var req = JsonSerializer.Deserialize<Dictionary<string, string>>(plain);
    Console.WriteLine($"{name} <- {plain}");
    req.TryGetValue("user_id", out string userId);
    req.TryGetValue("login_hash", out string hash);
    accounts.TryGetValue(userId ?? "", out Account account);
    if (account != null && account.Hash != hash) account = null;
    Dictionary<string, string> data = null;
    switch (name) {
        case "account/create":
            userId = (accounts.Count + 1).ToString();
            accounts[userId] = new Account { Hash = hash };
            data = new() { ["user_id"] = userId, ["login_hash"] = hash };
            Save();
            break;
        case "account/getUserInfo":
            if (account == null) return Serialize(new() { ["status"] = "NG" });
            data = new() { ["magatama"] = account.Magatama.ToString(), ["ads"] = account.Ads };
            break;
        case "account/setMagatamaCount":
            if (account == null || !int.TryParse(req.GetValueOrDefault("magatama"), out int count)) return Serialize(new() { ["status"] = "NG" });
            account.Magatama = count;
            Save();
            break;
        case "account/setClientStatusNotAd":
            if (account == null) return Serialize(new() { ["status"] = "NG" });
            account.Ads = "1";
            Save();
            break;
        case "account/createGooglePurchaseData":
        case "account/createAppPurchaseData":
            return Serialize(new() { ["status"] = "NG" });
        default:
            return null;
    }
    var answer = new Dictionary<string, string> { ["status"] = "OK" };
    if (data != null) answer["data"] = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(Serialize(data)), iv));
    return Serialize(answer);
}

void Save() => File.WriteAllText(file, JsonSerializer.Serialize(accounts, json));
static string Base64(string s) => (s ?? "").Replace(' ', '+');
string Serialize(Dictionary<string, string> d) => JsonSerializer.Serialize(d, json);

class Account {
    public string Hash;
    public int Magatama;
    public string Ads = "0";
}
