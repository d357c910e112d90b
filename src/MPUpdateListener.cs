/// <summary>
/// Receives the decoded multiplayer messages from MultiplayerController or
/// NearByPlayerController; GameManagerScript implements it.
/// </summary>
public interface MPUpdateListener {

	// 'U': an opponent's position, velocity and rotation.
	void UpdateReceived(string senderId, int messageNum, float posX, float posY, float velX, float velY, float rotZ);

	// 'F': an opponent finished.
	void TargetReached(string senderId, float finishTime);

	// 'S': an opponent fired.
	void OpponentShootReceived(string senderId, float posX, float posY, float dirX, float dirY);

	// 'R': an opponent respawned.
	void ReceivedRespawnOpponent(string senderId);

	// 'D': an opponent fell down.
	void ReceivedFelldownOpponent(string senderId);

	// 'A': an opponent was hit by our shot.
	void AttackedByOpponentReceived(string senderId);

	void PlayerLeftRoom(string participantId);

	// We have left the room ourselves.
	void LeftRoomConfirmed();
}
