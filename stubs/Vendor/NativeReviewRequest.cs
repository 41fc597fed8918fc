// Stand-in for the NativeReviewRequest vendor plugin (the store's rate-this-app dialog): logs the request.
using UnityEngine;

public static class NativeReviewRequest
{
    public static void RequestReview()
    {
        Debug.Log("[NativeReviewRequest] Review requested");
    }
}
