// Stand-in for two data types of the Google Play Games plugin (GooglePlayGames.BasicApi):
// a room participant and a nearby-connections endpoint.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant
	{
		public string ParticipantId { get; private set; }
		public string DisplayName { get; private set; }

		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}
	}
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public class EndpointDetails
	{
		public string EndpointId { get; private set; }
		public string Name { get; private set; }

		public EndpointDetails(string endpointId, string name)
		{
			EndpointId = endpointId;
			Name = name;
		}
	}
}
