using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 6, "Bloated": two rows, z = 0 and z = 3 (x right, y up):
	///
	///   z 0:  y 1   U  C  O  L  .      L Bloat (selected), U Brute (pushes), C crate,
	///         y 0   #  #  #  #  #      O a portal to M at (2, 1, 3)
	///   z 3:  y 1   .  P  M  .  E      P pastry, E exit
	///         y 0   #  #  #  #  #
	///             x 0  1  2  3  4
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_6()
		{
			Level(6, b =>
			{
				b.Blocks(0, 4, 0, 0);
				b.Blocks(0, 4, 0, 0, 3);

				b.Jelly<Jelly_Bloat>("Bloat", 3, 1);
				b.Jelly<Jelly_Brute>("Brute", 0, 1);
				b.Crate(1, 1);
				LevelActors.Portal(b, 2, 1, 0, b.Cell("PortalMarker", 2, 1, 3));
				b.Pastry(1, 1, 3);
				b.Exit(4, 1, 3);

				b.Waypoint(new Vector3(-6f, 6f, -10f), new Vector3(2f, 0f, 1.5f));
				b.Waypoint(new Vector3(8f, 4f, -10f), new Vector3(2f, 0f, 1.5f));
			});
		}

		static partial class LevelActors
		{
			/// <summary>
			/// A portal on its cell: what enters goes to marker once that cell is free. Its rays take
			/// the portal's colour.
			/// </summary>
			public static TriggerPortal Portal(LevelBuilder b, int x, int y, int z, GameObject marker)
			{
				GameObject _go = b.Cell("Portal", x, y, z);
				TriggerPortal _portal = _go.AddComponent<TriggerPortal>();
				_portal.marker = marker;
				_portal.particlesAction = Add<ParticleSystem>("Action", _go.transform);
				_portal.color = new Color(0.5f, 0.2f, 1f, 1f);
				_portal.rays = Obj("Rays", _go.transform);
				_portal.rays.AddComponent<MeshFilter>();
				return _portal;
			}
		}
	}
}
