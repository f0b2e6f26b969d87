/// <summary>
/// サーバーとの通信状態
/// </summary>
public enum ServerState {
	Start,
	Success,
	Error
}
