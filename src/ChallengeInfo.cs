/*
 * Base type for challenge details: every getter returns an empty string and IsCleared returns
 * false until a subclass overrides it.
 */
using UnityEngine;

public class ChallengeInfo {
	public virtual string GetDesc() { return string.Empty; }
    public virtual string GetTitle() { return string.Empty; }
    public virtual string GetSubTitle() { return string.Empty; }
	public virtual bool IsCleared() { return false; }
}
