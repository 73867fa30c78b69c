using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Ракета для танка
/// </summary>
public sealed class TankRocket : Rocket
{
    #region Fields

    /// <summary>
    /// Высота капсулы для каста
    /// </summary>
    [SerializeField] private float heightHit = 0.3f;

    #endregion

    protected override void Cast()
    {
        m_CastData.Position1 = TF.position;
        m_CastData.Position2 = m_CastData.Position1;
        m_CastData.Position1.y += heightHit;
        m_CastData.Position2.y -= heightHit;

        // The base cast runs the capsule sweep and fills hitsInfo, which CheckHit reads.
        base.Cast();
    }
}
