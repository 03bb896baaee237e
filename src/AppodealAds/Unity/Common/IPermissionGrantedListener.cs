/*
 * Contract for receiving integer results of storage-write and coarse-location permission requests.
 */
using UnityEngine;

namespace AppodealAds.Unity.Common {
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
