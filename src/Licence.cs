/// <summary>
/// Result of a build check: allowed, or denied with a reason. The + operator returns a new Accepted
/// only when both sides allow; otherwise it returns the first denied operand, so Denied(a) +
/// Denied(b) keeps a.
/// </summary>
public class Licence
{
	public bool IsAllowed;
	public Build.DenyReasons DenyReason;
	public static Licence Accepted() { return new Licence{ IsAllowed = true, DenyReason = Build.DenyReasons.none }; }
	public static Licence Denied (Build.DenyReasons denyReason ) { return new Licence{ IsAllowed = false, DenyReason = denyReason }; }
	public static Licence operator + (Licence l1, Licence l2) 
	{
		if (l1.IsAllowed && l2.IsAllowed) return Accepted ();
		return l1.IsAllowed ? l2 : l1;
	}
}
