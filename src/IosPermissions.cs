/*
 * Class with only an empty constructor and no behaviour.
 */
using UnityEngine;

public class IosPermissions {

    public IosPermissions() {
	}

  
}
