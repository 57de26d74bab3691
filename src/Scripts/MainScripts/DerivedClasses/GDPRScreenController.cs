/*
 * A window controller that adds nothing to WindowController.
 */
using UnityEngine;

public class GDPRScreenController : WindowController
{

}
