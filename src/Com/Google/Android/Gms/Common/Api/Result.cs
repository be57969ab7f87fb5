/*
 * Binding interface for a result object whose status is read through getStatus.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {

        Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
}
