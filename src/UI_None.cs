/*
 * Takes off whatever the shop menu has equipped in its current slot, refreshes what can be bought,
 * then resets that one slot's look. The branches are tested in order, so a set clothing location
 * (head, back or feet) wins over the pattern customize mode, which wins over the powerups
 * category; any other case only logs a warning.
 */
using UnityEngine;

public class UI_None : UI
{	
	#region Unity (Heartbeat, etc...)
	
	#endregion
	
	#region Buttons
	
	public void BtnClicked_None(){
		
		Core.GameManager.ObjectManager.Menu.UnEquipItem();
		Core.GameManager.ObjectManager.Menu.UpdatePurchaseables();
		
		if (Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Head){
			Core.GameManager.ObjectManager.Menu.ResetClothingHead();
		}else if (Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Back){
			Core.GameManager.ObjectManager.Menu.ResetClothingBack();
		}else if (Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Feet){
			Core.GameManager.ObjectManager.Menu.ResetClothingFeet();
			
		}else if(Core.GameManager.ObjectManager.Menu.CurrentCustomize == DataHolder_Shop.EShopCustomize.PATTERN){
			Core.GameManager.ObjectManager.Menu.ResetPattern();
			
		}else if(Core.GameManager.ObjectManager.Menu.CurrentCategory == DataHolder_Shop.EShopCategory.POWERUPS){
			// The type's equipped one is taken off too, or the menu's Equip puts it back.
			DataHolder_Shop.ShopData worn = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.CurrentPowerup);
			if(worn != null){
				// A null lookup skips the save but the powerup's model is still reset below.
				Core.StatManager.ExternalSaveShopDataIsEquipped(worn, false);
			}
			// Only the three listed powerup types have a reset; any other value leaves the model
			// as it is.
			if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.JETPACK){
				Core.GameManager.ObjectManager.Menu.ResetJetpack();
			}else if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.MAGNET){
				Core.GameManager.ObjectManager.Menu.ResetMagnet();
			}else if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.SHIELD){
				Core.GameManager.ObjectManager.Menu.ResetShield();
			}
		}
		else{
			Debug.LogWarning("NONE not setup for this category");
		}
	}
	
	
	#endregion

}
