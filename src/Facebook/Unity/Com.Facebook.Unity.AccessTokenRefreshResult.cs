using UnityEngine;
using AOT;

namespace Facebook.Unity
{
    /// <summary>
    /// Callbacks can only receive types that implement IResult.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Receives whether Unity is currently shown.
    /// </summary>
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// Http methods.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    internal enum FacebookUnityPlatform
    {
        /// <summary>
        /// Unknown is 0, so an unset field of this enum reads as Unknown.
        /// </summary>
        Unknown = 0,
        Android = 1,
        IOS = 2,
        WebGL = 3,
        WebPlayer = 4
    }

    /// <summary>
    /// Result interface for refreshing access token.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the refreshed access token.
        /// </summary>
        /// <value>The access token.</value>
        AccessToken AccessToken { get; }
    }
}
