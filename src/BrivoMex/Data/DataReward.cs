/*
 * A reward of undos or lives with an amount; Claim shows the matching claim dialog, credits the
 * player and saves.
 */
using System;

namespace BrivoMex.Data
{
	[Serializable]
    public class DataReward
    {
		public enum Type
		{
			Undos,
			Lives
		}
		
		public Type type;
		public int value;
		
		public DataReward()
		{

		}
		
		/// <summary>
		/// The counter is credited and saved at once, while the dialog is still showing. pCallback
		/// runs only when that dialog raises __closed. A type value other than Lives or Undos opens
		/// nothing, credits nothing and never calls the callback.
		/// </summary>
		static public void Claim(DataReward pReward, Action pCallback)
		{
			KitchenDialog_Lives_Claim vDialogLives;
			KitchenDialog_Undos_Claim vDialogUndos;
			
			switch(pReward.type)
			{
				case Type.Lives :
					vDialogLives = KitchenGlobal.dialogs.Open("LIVES CLAIM") as KitchenDialog_Lives_Claim;
					vDialogLives.Set(pReward.value);
					vDialogLives.__closed += pCallback;
					
					GlobalReference.data.player.lives += pReward.value;
					
					GlobalReference.data.Save();
				break;
				
				case Type.Undos :
					vDialogUndos = KitchenGlobal.dialogs.Open("UNDOS CLAIM") as KitchenDialog_Undos_Claim;
					vDialogUndos.Set(pReward.value);
					vDialogUndos.__closed += pCallback;
					
					GlobalReference.data.player.undos += pReward.value;
					
					GlobalReference.data.Save();
				break;
			}
		}
    }
}
