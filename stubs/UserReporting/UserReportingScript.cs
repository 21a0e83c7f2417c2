// Stand-in for Unity Cloud Diagnostics user reporting (UserReportingScript, Unity.Cloud.UserReporting.UserReport):
// the bug-report form; a report exists only while the player is filling one in, which never starts here.
using Unity.Cloud.UserReporting;
using UnityEngine;

namespace Unity.Cloud.UserReporting
{
    public class UserReport { }
}

public class UserReportingScript : MonoBehaviour
{
    public UserReport CurrentUserReport { get; private set; }
}
