using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// На объект этого скрипта будут вешаться миссии для игрока, эти мисси вешаются на объекты, например интернет кафе
    /// </summary>
    public class BotPlayerMission : IBotMission
    {
        protected override void Start()
        {
            //назначаем игрока для проверок
            ChacheCharacter(PlayerController.I.PlayerTarget);

            base.Start();
        }
    }
}
