using UnityEngine;

public class ConditionsPredicates : MonoBehaviour {
    //вызвано игроком и главный объект жив		
    public static bool AAAAAAAAAAAAAAxi(GameObject target) {
        PlayerController player = PlayerController.I;
        return PlayerController.Can && player.VehicleControl.IsCurrentVehicle(target) &&
            player.PlayerTarget.LifeControl.isLived;
    }

    //вызвано наносящим объектом и он не в ТС, и главный объект жив
    public static bool AAAAAAAAAAAAAAAAAAws(GameObject dealer) {
        PlayerController player = PlayerController.I;
        return PlayerController.Can && player.PlayerTarget.GO == dealer &&
            !player.PlayerTarget.GetCarControl.CharInVehicle && player.PlayerTarget.LifeControl.isLived;
    }

    //либо главный объект, либо вызванное им ТС, и главный объект жив
    public static bool AAAAAAAAAAAAAAxj(GameObject target) {
        PlayerController player = PlayerController.I;
        return PlayerController.Can && (
            player.PlayerTarget.GO == target ||
            player.VehicleControl.IsCurrentVehicle(target)
            ) &&
            player.PlayerTarget.LifeControl.isLived;
    }
}
