/*
 * Keeps a single instance that holds a list of projectiles. Static methods add projectiles to that
 * list and remove them from it, doing nothing while isActive is false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerBullet : MonoBehaviour {
    List<Projectile> projectiles = new List<Projectile>();

    static ControllerBullet instance;
    static bool isActive;

    /// <summary>
    /// регистрирует в контроллере пули
    /// </summary>
    /// <param name="projectile">Пуля</param>
    public static void AAAAAAAAAAAAAAAAAAAAAwf(Projectile projectile) {
        if (!isActive) {
            return;
        }

        instance.projectiles.Add(projectile);
    }
    public static void AAAAAAAAAAAAAAAAwp(Projectile projectile) {
        if (!isActive) {
            return;
        }

        // Only the first matching entry is removed, so a projectile added twice stays in the list
        // once.
        var index = instance.projectiles.IndexOf(projectile);
        if (index != -1) instance.projectiles.RemoveAt(index);
    }

    /// <summary>
    /// Заполняет поле, необходимое для работы других методов класса
    /// </summary>
    void Awake() {
        // A later instance destroys its own GameObject, so instance keeps pointing at the first
        // one.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    void Update() {
        for (int i = projectiles.Count - 1; i >= 0; i--) {
        }
    }
}
