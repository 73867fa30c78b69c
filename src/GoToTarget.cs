using UnityEngine;


/// <summary>
/// Класс который создает визуальный указатель о новом задании
/// </summary>
public class GoToTarget
{
    string mMessage;
    
    public string Message { set { mMessage = value; } }

    /// <summary>
    /// Показать сообщение
    /// </summary>
    /// <param name="state">Если true - сообщение отображается на экране</param>
    public void Active(bool state)
    {
        // Uses the last value set through Message. If none was set, null is passed to Show.
        ActiveTooltip(state, mMessage);
    }

    private void ActiveTooltip(bool state = false, string message = null)
    {
        if (state)
        {
            MissionTooltip.Show(message);
        }
        else
        {
            MissionTooltip.Hide();
        }
    }

}
