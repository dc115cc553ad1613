/*
 * Declares a single parameterless PropertyUpdated callback for implementing types to provide.
 */
using UnityEngine;

public interface ISharedPropertyUser {
	void PropertyUpdated();
}
