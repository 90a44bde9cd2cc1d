/*
 * Portal trigger that moves an entering object to the marker's position when the grid cell at the
 * marker is empty. Awake tints every vertex of the rays mesh, and the marker's particle start
 * color, with color. For a Jelly or an Interactable the move is put off through DoWhenDone, while
 * any other Base3D object moves at once.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerPortal : Trigger 
    {
        public GameObject marker;
        public ParticleSystem particlesAction;
		public Color color;
		public GameObject rays;

        #region Main Methods
        public override void Awake() 
        {
            base.Awake();

            // Reading MeshFilter.mesh gives this object its own mesh instance, so the tint does
            // not change other objects that share the mesh.
            MeshFilter _meshFilter = rays.GetComponent<MeshFilter>();
			int _count;
			int i;

			// Both color arrays are filled with the same color, the Color32 one through Unity's
			// implicit conversion.
			Color[] _colors = new Color[_meshFilter.mesh.vertexCount];
			Color32[] _colors32 = new Color32[_meshFilter.mesh.vertexCount];

			_count = _colors.Length;
			for (i = 0; i < _count; i++) 
            {
				_colors [i] = color;
				_colors32 [i] = color;
			}

			_meshFilter.mesh.colors = _colors;
			_meshFilter.mesh.colors32 = _colors32;

			if (marker.GetComponent<ParticleSystem> ()) 
            {
				marker.GetComponent<ParticleSystem> ().startColor = color;
			}
		}
		#endregion

		#region Trigger Contact Methods
        protected override void Enter(TriggerAffector pObject) 
        {
            base.Enter (pObject);

            Base3D _3D = pObject.GetComponent<Base3D>();

            PlayGlobal.game.Input_Flush();

            if (_3D != null)
            {
                Grid _grid = PlayGlobal.level.grid;
                
                // A non-null result means the marker cell is taken, so the object is not moved.
                if (_grid.At(marker.transform.position.x, marker.transform.position.y, marker.transform.position.z) == null)
                {
                    particlesAction.Play();

                    Jelly oJelly = pObject.GetComponent<Jelly>();
                    Interactable oInteractable = pObject.GetComponent<Interactable>();

                    if (oJelly)
                    {
                        oJelly.DoWhenDone(() =>
                        {
                            // The particles move to the marker at the moment the object is moved.
                            particlesAction.transform.position = marker.transform.position;
                            oJelly.SetPosition(marker.transform.position);
                        }, false);
                    }
                    else if (oInteractable)
                    {
                        oInteractable.DoWhenDone(() =>
                        {
                            particlesAction.transform.position = marker.transform.position;
                            oInteractable.SetPosition(marker.transform.position);
                        }, false);
                    }
                    else
                    {
                        Debug.Log(">>> SOMETHING ELES");

                        particlesAction.transform.position = transform.position;
                        _3D.SetPosition(marker.transform.position);
                    }
                }
            }

            // Played whether or not a move happened.
            particlesAction.Play();
		}
		#endregion
	}
}
