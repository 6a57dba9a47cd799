/*
 * Holds the shared list of PlayerInfo entries that other views read as the leaderboard, ordering
 * it by distance or by points and numbering positions from 1. Start registers the handler with
 * GameManager first, then waits for NetworkingBase and its local player before caching the local
 * Character and hooking outgoing view data. Remote distances arrive through UpdateLeaderboard, and
 * LateUpdate refreshes the local one. AddPlayer and RemovePlayer change the list and raise
 * OnPlayerAdded and OnPlayerRemoved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UsersHandler : MonoBehaviour
{
	public System.Action<PlayerInfo> OnPlayerAdded;
	public System.Action<PlayerInfo> OnPlayerRemoved;

	private NetworkOperaionsHandler networkOperationHandler;

	private Character myChar;

	public List<PlayerInfo> usersLeaderBoard = new List<PlayerInfo>();

	/// <summary>
	/// Counts network views in the handler's players dictionary, which can differ from
	/// usersLeaderBoard.Count.
	/// </summary>
	public int usersCount
	{
		get
		{
			return networkOperationHandler.players.Count;
		}
	}
	private IEnumerator Start()
	{
		// Set before any yield, so code polling GameManager for the handler can find it from the
		// first frame.
		Singleton<GameManager>.Instance.usersHandler = this;
		networkOperationHandler = Camera.main.GetComponent<NetworkOperaionsHandler>();
		while (Singleton<NetworkingBase>.Instance == null)
		{
			yield return null;
		}
		while (Singleton<NetworkingBase>.Instance.me == null)
		{
			yield return null;
		}
		myChar = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
		Singleton<NetworkingBase>.Instance.OnViewDataSend += OnViewDataSend;
	}

	private void OnDestroy()
	{
		if (Singleton<NetworkingBase>.Instance != null)
		{
			Singleton<NetworkingBase>.Instance.OnViewDataSend -= OnViewDataSend;
		}
	}

	public PlayerInfo GetMyCharInfo()
	{
		return usersLeaderBoard.Find(user => user.UserId == Singleton<NetworkingBase>.Instance.me.id);
	}

	public Transform FindCharTransformWithId(int Id)
	{
		Transform t = null;

		// There is no break: if several views share the id, the last one found is returned; the
		// result is null when none match.
		foreach (KeyValuePair<int, NetworkView> kp in networkOperationHandler.players)
		{
			if (kp.Value.id == Id)
			{
				t = kp.Value.gameObject.transform;
			}
		}
		return t;
	}

	private void OnViewDataSend(Dictionary<byte, object> dictionary)
	{
		var character = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();

		int distance = character.currentDistance;
		// Dictionary.Add throws if key 16 is already present in the outgoing data.
		dictionary.Add((byte)16, distance);
	}

	public void UpdateLeaderboard(int playerId, int playerLenght)
	{
		SetPlayerDistance(playerId, playerLenght);

		// myChar stays null until Start has finished waiting, so earlier calls only store the
		// remote distance.
		if (myChar != null)
		{
			var myDistance = myChar.currentDistance;
			var myId = Singleton<NetworkingBase>.Instance.me.id;
			SetPlayerDistance(myId, myDistance);
		}
		SortLeaderBoard();
	}

	private void SetPlayerDistance(int playerId, int playerLenght)
	{
		foreach (var user in usersLeaderBoard)
		{
			if (user.UserId == playerId)
			{
				user.UserDistance = playerLenght;
				break;
			}
		}
	}

	public void AddPlayer(PlayerInfo player)
	{
		usersLeaderBoard.Add(player);
		SortLeaderBoard();


		if (OnPlayerAdded != null)
		{
			OnPlayerAdded(player);
		}
	}

	public void RemovePlayer(int userId)
	{
		var user = usersLeaderBoard.Find(player => player.UserId == userId);

		// Ability views among the leaving player's listeners are cleared in every game state; the
		// entry itself is only removed while waiting for players.
		var childrenListeners = user.GetComponent<NetworkView>().listeners;

		for (int i = 0; i < childrenListeners.Length; i++)
		{
			if(childrenListeners[i] is AbilityView)
			{
				(childrenListeners[i] as AbilityView).Clear();
			}
		}

        if (Singleton<GameManager>.Instance.gameState == GameManager.GameState.WaitingForPlayers)
		{
			usersLeaderBoard.Remove(usersLeaderBoard.Find(player => player.UserId == userId));

            var view = networkOperationHandler.players[userId];
			networkOperationHandler.players.Remove(userId);
            Destroy(view.gameObject);

			OnPlayerRemoved(user);
		}
	}

	public void SetUserPoints()
	{
		SortLeaderBoard();

		foreach (var item in usersLeaderBoard)
		{
			// Awards maxPlayers - position + 1; with maxPlayers 4, first place gets 4 and fourth
			// gets 1.
			item.points += Singleton<SettingsManager>.Instance.roomSettings.maxPlayers - item.position + 1;
		}
	}

	public void SortLeaderBoard()
	{
		for (int i = 0; i < usersLeaderBoard.Count; i++)
		{
			for (int j = 0; j < usersLeaderBoard.Count - 1; j++)
			{
				// Bubble sort putting larger UserDistance first. A disqualified entry is never
				// swapped upward, so it can only stay or sink, and equal distances keep their
				// order.
				if((usersLeaderBoard[j].UserDistance < usersLeaderBoard[j + 1].UserDistance) && (usersLeaderBoard[j + 1].IsPlayerDisqualified == false))
				{
					var user = usersLeaderBoard[j + 1];
					usersLeaderBoard[j + 1] = usersLeaderBoard[j];
					usersLeaderBoard[j] = user;
				}
			}
		}

		// Positions are renumbered 1 to Count after every sort.
		int pos = 1;
		foreach (var user in usersLeaderBoard)
		{
			user.position = pos;
			pos++;
		}
	}

	public void SortBaseOnPoints()
	{
		for (int i = 0; i < usersLeaderBoard.Count; i++)
		{
			for (int j = 0; j < usersLeaderBoard.Count - 1; j++)
			{
				// Same bubble sort, highest points first, without the disqualification check.
				if(usersLeaderBoard[j].points < usersLeaderBoard[j + 1].points)
				{
					var user = usersLeaderBoard[j + 1];
					usersLeaderBoard[j + 1] = usersLeaderBoard[j];
					usersLeaderBoard[j] = user;
				}
			}
		}

		int pos = 1;
		foreach (var user in usersLeaderBoard)
		{
			user.position = pos;
			pos++;
		}
	}

	private void LateUpdate()
	{
		if (myChar != null && Singleton<NetworkingBase>.Instance != null)
		{
			var myDistance = myChar.currentDistance;
			var myId = Singleton<NetworkingBase>.Instance.me.id;
			SetPlayerDistance(myId, myDistance);
		}
	}

	public void MergeLeaderBoards(List<PlayerInfo> leaderboard)
	{
		foreach (var user in leaderboard)
		{
			var index = usersLeaderBoard.FindIndex(player => player.UserId == user.UserId);

			// FindIndex returns -1 for ids not in the local list, so those incoming entries are
			// ignored.
			if(usersLeaderBoard.Count > index && index >= 0)
			{
				// The incoming object replaces the local one and is then marked finished.
				usersLeaderBoard[index] = user;
				usersLeaderBoard[index].IsFinished = true;
			}

			
		}

		foreach (var user in usersLeaderBoard)
		{
			// Entries with no points yet get the place-based award, and the next check zeroes
			// anyone unfinished or disqualified; e.g. an unfinished entry in first place ends with
			// 0.
			if(user.points == 0)
			{
				user.points += Singleton<SettingsManager>.Instance.roomSettings.maxPlayers - user.position + 1;
			}

			if(user.IsFinished == false || user.IsPlayerDisqualified == true)
			{
				user.points = 0;
			}
		}
	}
}
