namespace Facebook.Unity
{
    /// <summary>
    /// Gets or sets the name of the app event parameter.
    /// Name type.
    /// </summary>
    public static class AppEventParameterName
    {
        /// <summary>
        /// Parameter key used to specify an ID for the specific piece of
        /// content being logged about.
        /// </summary>
        public const string ContentID = "fb_content_id";

        /// <summary>
        /// Parameter key used to specify the type of content being logged
        /// about. Options include 'product' or 'product_group' or anything
        /// else the client deems appropriate.
        /// </summary>
        public const string ContentType = "fb_content_type";

        /// <summary>
        /// Parameter key used to specify currency code.
        /// </summary>
        public const string Currency = "fb_currency";

        /// <summary>
        /// Parameter key used to specify a generic string describing a search
        /// event.
        /// </summary>
        public const string SearchString = "fb_search_string";

        /// <summary>
        /// Parameter key used to specify whether the activity being logged
        /// about was successful or not. Accepts "0" or "1".
        /// </summary>
        public const string Success = "fb_success";

        /// <summary>
        /// Parameter key used to specify how many items are being processed
        /// for an InitiatedCheckout or Purchase event.
        /// </summary>
        public const string NumItems = "fb_num_items";

        /// <summary>
        /// Parameter key used to specify the method the user has used to
        /// register for the app, e.g., "Facebook", "email", "Twitter", etc.
        /// Should be used with the CompletedRegistration event.
        /// </summary>
        public const string RegistrationMethod = "fb_registration_method";

        /// <summary>
        /// Parameter key used to specify level information for
        /// the AchievedLevel registration event.
        /// </summary>
        public const string Level = "fb_level";

        /// <summary>
        /// Parameter key used to specify max rating scale for the Rate event.
        /// For example, if the possible ratings are on a 1-5 scale, then set
        /// this to 5.
        /// </summary>
        public const string MaxRatingValue = "fb_max_rating_value";

        /// <summary>
        /// Parameter key used to specify a short textual description of an
        /// event. Max 100 characters.
        /// </summary>
        public const string Description = "fb_description";

        /// <summary>
        /// Parameter key used to specify whether payment info is available
        /// for the InitiateCheckout event.
        /// </summary>
        public const string PaymentInfoAvailable = "fb_payment_info_available";
    }
}
