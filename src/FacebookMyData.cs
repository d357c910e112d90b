/// <summary>
/// Called when the player's Facebook data has been collected (FaceBookAPI.OnDataRecieved).
/// </summary>
public delegate void FacebookMyData();
