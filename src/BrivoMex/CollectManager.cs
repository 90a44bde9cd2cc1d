/*
 * Holds every pickup registered in the level and keeps pastries in a second list. It places itself
 * in PlayGlobal.level.collects on Awake so that pickups can add themselves when the scene loads.
 * The properties are recomputed on every read from the collected flags and food types. Each
 * addition and each pastry collection redraws the UI counters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class CollectManager : MonoBehaviour 
	{
		private List<Collect> collects = new List<Collect>();
		private List<Collect> pastries = new List<Collect>();
		
		/// <summary>
		/// Counted fresh on each read; for example, 3 pastries with 2 flagged collected gives 2.
		/// </summary>
		public int pastriesCollected {
			get {
				int i;
				int ret = 0;
				
				for(i = 0; i < pastries.Count; i++){
					ret = pastries[i].collected ? ret + 1 : ret;
				}
				
				return ret;
			}
		}
		
		public int pastriesTotal {
			get {
				return pastries.Count;
			}
		}
		
		/// <summary>
		/// Lists every registered food pickup with a real type, in registration order. This
		/// includes food the player already owned, which Add hides but still keeps in the list.
		/// </summary>
		public List <BrivoMex.Data.DataFood.Type> food {
			get {
				int i;
				List<BrivoMex.Data.DataFood.Type> ret = new List<BrivoMex.Data.DataFood.Type>();
				
				for(i = 0; i < collects.Count; i++){
					if(collects[i].type == BrivoMex.Data.DataCollect.Type.Food && collects[i].food != BrivoMex.Data.DataFood.Type.None){
						ret.Add(collects[i].food);
					}
				}
				
				return ret;
			}	
		}
		
		/// <summary>
		/// Same filter as food, limited to pickups flagged collected.
		/// </summary>
		public List <BrivoMex.Data.DataFood.Type> foodCollected {
			get {
				int i;
				List<BrivoMex.Data.DataFood.Type> ret = new List<BrivoMex.Data.DataFood.Type>();
				
				for(i = 0; i < collects.Count; i++){
					if(collects[i].type == BrivoMex.Data.DataCollect.Type.Food && collects[i].food != BrivoMex.Data.DataFood.Type.None && collects[i].collected){
						ret.Add(collects[i].food);
					}
				}
				
				return ret;
			}	
		}
		
		public void Awake(){
			PlayGlobal.level.collects = this;
		}
		
		void OnDestroy(){
			collects.Clear();
			pastries.Clear();
			
			collects = null;
			pastries = null;
		}
		
		public void Add(Collect pCollect){
			collects.Add(pCollect);
			
			// Only Pastry-type pickups count toward the pastry tally.
			if(pCollect.type == Data.DataCollect.Type.Pastry){
				pastries.Add(pCollect);
			}else if (pCollect.type == Data.DataCollect.Type.Food && GlobalReference.data.player.food.Contains(pCollect.food)){
				PlayGlobal.level.triggers.Remove(pCollect.trigger);
				pCollect.trigger.active = false;
				pCollect.gameObject.SetActive(false);
			}
			
			// Redraws the counters after each registration, so totals grow as pickups report in.
			PlayGlobal.ui.Collects_Render();
		}
		
		public void Event_Collect_Collected(Collect pCollect){
			// Only pastry pickups change the displayed tally, so only they trigger a redraw.
			if(pCollect.type == Data.DataCollect.Type.Pastry){
				PlayGlobal.ui.Collects_Render();
			}
		}
	}
}
