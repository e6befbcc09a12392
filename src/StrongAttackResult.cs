/// <summary>
/// How a charged strong attack ended: released too early, released as a melee hit, or thrown.
/// </summary>
public enum StrongAttackResult
{
    Failure,
    SuccessMelee,
    SuccessThrow
}
