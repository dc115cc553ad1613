/*
 * Declares one Escaped callback, which IntroDisplay implements and registers with Escapable.
 */
using UnityEngine;

public interface EscapableAction {
	void Escaped();
}
