using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a freshly built arena and drives it with the program's own input lines.</summary>
public abstract class ArenaTest
{
	protected readonly Arena arena = Arena.Build();
	protected GameObject P1 => arena.players[0];
	protected GameObject P2 => arena.players[1];

	protected string Run(string line) => Program.Run(arena, line);

	/// <summary>Runs a line and returns what was written to standard error meanwhile.</summary>
	protected string Errors(string line)
	{
		var (stderr, error) = (System.Console.Error, new System.IO.StringWriter());
		System.Console.SetError(error);
		Run(line);
		System.Console.SetError(stderr);
		return error.ToString();
	}

	protected static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	protected static void Place(GameObject player, Vector3 position, float yaw = 0)
	{
		player.transform.position = position;
		player.transform.eulerAngles = V(0, yaw, 0);
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	/// <summary>Starts the match, then has player 1 hold Action at the pickup of the weapon.</summary>
	protected void Equip(string weapon)
	{
		Run("1");
		var pickup = System.Array.Find(arena.weaponPickups, p => p.gameObject.name == weapon);
		Place(P1, pickup.transform.position + V(0, 0.5f, -2));
		Run("30 Action1");
	}

	protected static T Weapon<T>(GameObject player) where T : Component =>
		System.Array.Find(player.GetComponent<WeaponManager>().allWeapons, w => w.tag == typeof(T).Name).GetComponent<T>();

	protected static float Health(GameObject player) => player.GetComponent<HealthManager>().currentHealth;
}
