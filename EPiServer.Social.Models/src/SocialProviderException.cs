using System;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Generic social provider exception.
    /// </summary>
    /// <remarks>
    /// Use this exception in the inherited social providers to throw the most usable and pretty exception
    /// to the principal user to help him/her solve configuration problems.
    /// </remarks>
    public class SocialProviderException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SocialProviderException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="p">Parameters used in string formatting in the message</param>
        public SocialProviderException(string message, params object[] p)
            : base(string.Format(message, p))
        {
        }
    }
}
