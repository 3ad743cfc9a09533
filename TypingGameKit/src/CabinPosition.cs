/*
 * Tracks which cabin room, and which coarse zone, the player and the host are in, as public fields
 * that other scripts read through the static instance. Callers report movement with an integer
 * index, and each Enter method turns it into an Area and a GeneralPosition through its own switch.
 * A separate field records whether each of them is inside the one special zone. Nothing here reads
 * transforms, so the fields only change when these methods are called and hold whatever index was
 * last reported.
 */
using UnityEngine;

public class CabinPosition : MonoBehaviour
{
	/// <summary>
	/// Sets this component as the static instance. The instance is null until some CabinPosition
	/// has run Awake, and if several exist, the last one to wake replaces the others.
	/// </summary>
	private void Awake()
	{
		CabinPosition.instance = this;
	}

	/// <summary>
	/// Maps an area index to the Area with the same ordinal (0 is Entrance, 27 is Basement3) and to
	/// the coarse zone that room belongs to, replacing both player fields together. Indices outside
	/// 0 to 27 fall to the default case and leave both fields unchanged, so Area.None can never be
	/// set through this method.
	/// </summary>
	public void PlayerEnterArea(int i)
	{
		switch (i)
		{
		case 0:
			this.playerArea = CabinPosition.Area.Entrance;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 1:
			this.playerArea = CabinPosition.Area.Dining;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 2:
			this.playerArea = CabinPosition.Area.DownstairsToilet;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		// Porch and Backyard (24) are the two rooms that count as Outside.
		case 3:
			this.playerArea = CabinPosition.Area.Porch;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Outside;
			return;
		case 4:
			this.playerArea = CabinPosition.Area.LivingRoom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 5:
			this.playerArea = CabinPosition.Area.BoardGamesRoom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 6:
			this.playerArea = CabinPosition.Area.BasementEntrance;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 7:
			this.playerArea = CabinPosition.Area.BasementStairs;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 8:
			this.playerArea = CabinPosition.Area.Basement;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 9:
			this.playerArea = CabinPosition.Area.UnderStairs;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 10:
			this.playerArea = CabinPosition.Area.SecretBasementRoom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 11:
			this.playerArea = CabinPosition.Area.BottomStairs;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		// Example: index 12 gives Stairs with OnStairs, the only room in that zone, while its
		// neighbours 11 and 13 resolve to Downstairs and Upstairs.
		case 12:
			this.playerArea = CabinPosition.Area.Stairs;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.OnStairs;
			return;
		case 13:
			this.playerArea = CabinPosition.Area.TopStairs;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 14:
			this.playerArea = CabinPosition.Area.Corridor;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 15:
			this.playerArea = CabinPosition.Area.StorageRoom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 16:
			this.playerArea = CabinPosition.Area.Balcony;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 17:
			this.playerArea = CabinPosition.Area.LaundryRoom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 18:
			this.playerArea = CabinPosition.Area.RoomOutsideMikeBedroom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 19:
			this.playerArea = CabinPosition.Area.UpstairsToilet;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 20:
			this.playerArea = CabinPosition.Area.MikeBedroom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 21:
			this.playerArea = CabinPosition.Area.PlayerBedroom;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 22:
			this.playerArea = CabinPosition.Area.Closet;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		// Attic is both a room and its own coarse zone.
		case 23:
			this.playerArea = CabinPosition.Area.Attic;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Attic;
			return;
		case 24:
			this.playerArea = CabinPosition.Area.Backyard;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Outside;
			return;
		case 25:
			this.playerArea = CabinPosition.Area.Kitchen;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 26:
			this.playerArea = CabinPosition.Area.Basement2;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 27:
			this.playerArea = CabinPosition.Area.Basement3;
			this.playerGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Uses the same index table as PlayerEnterArea but writes the host fields. The two switches
	/// are separate copies, so a new or renumbered area must be edited in both to keep player and
	/// host positions comparable.
	/// </summary>
	public void HostEnterArea(int i)
	{
		switch (i)
		{
		case 0:
			this.hostArea = CabinPosition.Area.Entrance;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 1:
			this.hostArea = CabinPosition.Area.Dining;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 2:
			this.hostArea = CabinPosition.Area.DownstairsToilet;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 3:
			this.hostArea = CabinPosition.Area.Porch;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Outside;
			return;
		case 4:
			this.hostArea = CabinPosition.Area.LivingRoom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 5:
			this.hostArea = CabinPosition.Area.BoardGamesRoom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 6:
			this.hostArea = CabinPosition.Area.BasementEntrance;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 7:
			this.hostArea = CabinPosition.Area.BasementStairs;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 8:
			this.hostArea = CabinPosition.Area.Basement;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 9:
			this.hostArea = CabinPosition.Area.UnderStairs;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 10:
			this.hostArea = CabinPosition.Area.SecretBasementRoom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 11:
			this.hostArea = CabinPosition.Area.BottomStairs;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 12:
			this.hostArea = CabinPosition.Area.Stairs;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.OnStairs;
			return;
		case 13:
			this.hostArea = CabinPosition.Area.TopStairs;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 14:
			this.hostArea = CabinPosition.Area.Corridor;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 15:
			this.hostArea = CabinPosition.Area.StorageRoom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 16:
			this.hostArea = CabinPosition.Area.Balcony;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 17:
			this.hostArea = CabinPosition.Area.LaundryRoom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 18:
			this.hostArea = CabinPosition.Area.RoomOutsideMikeBedroom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 19:
			this.hostArea = CabinPosition.Area.UpstairsToilet;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 20:
			this.hostArea = CabinPosition.Area.MikeBedroom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 21:
			this.hostArea = CabinPosition.Area.PlayerBedroom;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 22:
			this.hostArea = CabinPosition.Area.Closet;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Upstairs;
			return;
		case 23:
			this.hostArea = CabinPosition.Area.Attic;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Attic;
			return;
		case 24:
			this.hostArea = CabinPosition.Area.Backyard;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Outside;
			return;
		case 25:
			this.hostArea = CabinPosition.Area.Kitchen;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Downstairs;
			return;
		case 26:
			this.hostArea = CabinPosition.Area.Basement2;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		case 27:
			this.hostArea = CabinPosition.Area.Basement3;
			this.hostGeneralPosition = CabinPosition.GeneralPosition.Basement;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Only index 0 is recognised, and it sets Downstairs. Any other index leaves the current
	/// special area as it was instead of clearing it.
	/// </summary>
	public void PlayerEnterSpecialArea(int i)
	{
		if (i == 0)
		{
			this.playerSpecialArea = CabinPosition.SpecialArea.Downstairs;
		}
	}

	/// <summary>
	/// Clears the special area whichever one was entered.
	/// </summary>
	public void PlayerExitSpecialArea()
	{
		this.playerSpecialArea = CabinPosition.SpecialArea.None;
	}

	/// <summary>
	/// Host version of PlayerEnterSpecialArea, with the same single recognised index.
	/// </summary>
	public void HostEnterSpecialArea(int i)
	{
		if (i == 0)
		{
			this.hostSpecialArea = CabinPosition.SpecialArea.Downstairs;
		}
	}

	public void HostExitSpecialArea()
	{
		this.hostSpecialArea = CabinPosition.SpecialArea.None;
	}

	/// <summary>
	/// Assigned in Awake and read by other scripts in place of a scene lookup.
	/// </summary>
	public static CabinPosition instance;

	/// <summary>
	/// Starting state before any area is reported: the player begins upstairs in PlayerBedroom and
	/// the host outside on the Porch. Values serialized in the scene can override these
	/// initialisers.
	/// </summary>
	public CabinPosition.Area playerArea = CabinPosition.Area.PlayerBedroom;

	public CabinPosition.GeneralPosition playerGeneralPosition = CabinPosition.GeneralPosition.Upstairs;

	/// <summary>
	/// Defaults to SpecialArea.None, the enum's first member.
	/// </summary>
	public CabinPosition.SpecialArea playerSpecialArea;

	public CabinPosition.Area hostArea = CabinPosition.Area.Porch;

	public CabinPosition.GeneralPosition hostGeneralPosition = CabinPosition.GeneralPosition.Outside;

	public CabinPosition.SpecialArea hostSpecialArea;

	/// <summary>
	/// Member order matters. The switch cases rely on these ordinals as their indices, and Unity
	/// stores serialized enum fields by numeric value, so inserting or reordering members shifts
	/// existing scene data. None (28) can only be reached by assigning or serializing it.
	/// </summary>
	public enum Area
	{
		Entrance,
		Dining,
		DownstairsToilet,
		Porch,
		LivingRoom,
		BoardGamesRoom,
		BasementEntrance,
		BasementStairs,
		Basement,
		UnderStairs,
		SecretBasementRoom,
		BottomStairs,
		Stairs,
		TopStairs,
		Corridor,
		StorageRoom,
		Balcony,
		LaundryRoom,
		RoomOutsideMikeBedroom,
		UpstairsToilet,
		MikeBedroom,
		PlayerBedroom,
		Closet,
		Attic,
		Backyard,
		Kitchen,
		Basement2,
		Basement3,
		None
	}

	/// <summary>
	/// Coarse zones shared by several rooms. BottomStairs counts as Downstairs and TopStairs as
	/// Upstairs, which leaves Stairs alone in OnStairs.
	/// </summary>
	public enum GeneralPosition
	{
		Downstairs,
		Basement,
		Upstairs,
		OnStairs,
		Outside,
		Attic
	}

	public enum SpecialArea
	{
		None,
		Downstairs
	}
}
