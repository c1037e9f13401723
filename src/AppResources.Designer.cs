namespace Hangover
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class AppResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal AppResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.Equals(null, resourceMan))
                {
                    resourceMan = new ResourceManager("Hangover.AppResources", typeof(AppResources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static string Get(string key)
        {
            return ResourceManager.GetString(key, resourceCulture);
        }

        internal static string lbl_error { get { return Get("lbl_error"); } }
        internal static string lbl_warning { get { return Get("lbl_warning"); } }
        internal static string lbl_error_description { get { return Get("lbl_error_description"); } }
        internal static string lbl_camera_permission { get { return Get("lbl_camera_permission"); } }
        internal static string lbl_no_camera_available { get { return Get("lbl_no_camera_available"); } }
        internal static string lbl_postion_permission { get { return Get("lbl_postion_permission"); } }
        internal static string lbl_no_data { get { return Get("lbl_no_data"); } }
        internal static string lbl_camera_options { get { return Get("lbl_camera_options"); } }
        internal static string lbl_camera { get { return Get("lbl_camera"); } }
        internal static string lbl_gallery { get { return Get("lbl_gallery"); } }
        internal static string lbl_back { get { return Get("lbl_back"); } }
        internal static string lbl_send { get { return Get("lbl_send"); } }
        internal static string lbl_apply { get { return Get("lbl_apply"); } }
        internal static string lbl_yes { get { return Get("lbl_yes"); } }
        internal static string lbl_no { get { return Get("lbl_no"); } }
        internal static string lbl_next { get { return Get("lbl_next"); } }
        internal static string lbl_accept { get { return Get("lbl_accept"); } }
        internal static string lbl_save { get { return Get("lbl_save"); } }
        internal static string lbl_active { get { return Get("lbl_active"); } }
        internal static string lbl_deactive { get { return Get("lbl_deactive"); } }
        internal static string lbl_select { get { return Get("lbl_select"); } }
        internal static string lbl_close { get { return Get("lbl_close"); } }
        internal static string lbl_loading { get { return Get("lbl_loading"); } }
        internal static string lbl_not_available { get { return Get("lbl_not_available"); } }
        internal static string lbl_not_updated { get { return Get("lbl_not_updated"); } }
        internal static string lbl_everything { get { return Get("lbl_everything"); } }
        internal static string lbl_or { get { return Get("lbl_or"); } }
        internal static string lbl_login { get { return Get("lbl_login"); } }
        internal static string lbl_no_signup { get { return Get("lbl_no_signup"); } }
        internal static string lbl_signup_bate { get { return Get("lbl_signup_bate"); } }
        internal static string error_no_account_to_credential { get { return Get("error_no_account_to_credential"); } }
        internal static string error_account_disabled { get { return Get("error_account_disabled"); } }
        internal static string error_wrong_password { get { return Get("error_wrong_password"); } }
        internal static string lbl_buyable { get { return Get("lbl_buyable"); } }
        internal static string lbl_bookable { get { return Get("lbl_bookable"); } }
        internal static string error_user_not_found { get { return Get("error_user_not_found"); } }
        internal static string error_no_email { get { return Get("error_no_email"); } }
        internal static string error_no_valid_email { get { return Get("error_no_valid_email"); } }
        internal static string error_no_valid_password { get { return Get("error_no_valid_password"); } }
        internal static string error_no_password { get { return Get("error_no_password"); } }
        internal static string error_no_repeat_password { get { return Get("error_no_repeat_password"); } }
        internal static string error_password_do_not_match { get { return Get("error_password_do_not_match"); } }
        internal static string error_birthday_do_not_match { get { return Get("error_birthday_do_not_match"); } }
        internal static string lbl_birthday_male { get { return Get("lbl_birthday_male"); } }
        internal static string lbl_birthday_female { get { return Get("lbl_birthday_female"); } }
        internal static string lbl_signup { get { return Get("lbl_signup"); } }
        internal static string lbl_captive_motto { get { return Get("lbl_captive_motto"); } }
        internal static string lbl_you_signup { get { return Get("lbl_you_signup"); } }
        internal static string lbl_surname { get { return Get("lbl_surname"); } }
        internal static string lbl_email { get { return Get("lbl_email"); } }
        internal static string lbl_password { get { return Get("lbl_password"); } }
        internal static string lbl_repeat_password { get { return Get("lbl_repeat_password"); } }
        internal static string lbl_cellphone { get { return Get("lbl_cellphone"); } }
        internal static string lbl_male { get { return Get("lbl_male"); } }
        internal static string lbl_female { get { return Get("lbl_female"); } }
        internal static string lbl_when_born { get { return Get("lbl_when_born"); } }
        internal static string lbl_no_modification_allowed { get { return Get("lbl_no_modification_allowed"); } }
        internal static string lbl_where_from { get { return Get("lbl_where_from"); } }
        internal static string error_no_city { get { return Get("error_no_city"); } }
        internal static string lbl_terms_warning { get { return Get("lbl_terms_warning"); } }
        internal static string lbl_accept_terms { get { return Get("lbl_accept_terms"); } }
        internal static string lbl_menu_events { get { return Get("lbl_menu_events"); } }
        internal static string lbl_menu_search { get { return Get("lbl_menu_search"); } }
        internal static string lbl_menu_tickets { get { return Get("lbl_menu_tickets"); } }
        internal static string lbl_menu_news { get { return Get("lbl_menu_news"); } }
        internal static string lbl_menu_profile { get { return Get("lbl_menu_profile"); } }
        internal static string lbl_near_events { get { return Get("lbl_near_events"); } }
        internal static string lbl_favourite_events { get { return Get("lbl_favourite_events"); } }
        internal static string lbl_hot_events { get { return Get("lbl_hot_events"); } }
        internal static string lbl_all { get { return Get("lbl_all"); } }
        internal static string today_bttn { get { return Get("today_bttn"); } }
        internal static string lbl_artist { get { return Get("lbl_artist"); } }
        internal static string lbl_no_media { get { return Get("lbl_no_media"); } }
        internal static string lbl_distance { get { return Get("lbl_distance"); } }
        internal static string lbl_price_error { get { return Get("lbl_price_error"); } }
        internal static string lbl_price_validity { get { return Get("lbl_price_validity"); } }
        internal static string lbl_organizer { get { return Get("lbl_organizer"); } }
        internal static string btn_follow { get { return Get("btn_follow"); } }
        internal static string btn_favourite { get { return Get("btn_favourite"); } }
        internal static string lbl_info { get { return Get("lbl_info"); } }
        internal static string lbl_potition { get { return Get("lbl_potition"); } }
        internal static string lbl_reviews { get { return Get("lbl_reviews"); } }
        internal static string lbl_no_reviews { get { return Get("lbl_no_reviews"); } }
        internal static string lbl_event_still_in_progress { get { return Get("lbl_event_still_in_progress"); } }
        internal static string lbl_review_no_ticket { get { return Get("lbl_review_no_ticket"); } }
        internal static string lbl_review_no_partecipant { get { return Get("lbl_review_no_partecipant"); } }
        internal static string lbl_one_review_per_event { get { return Get("lbl_one_review_per_event"); } }
        internal static string lbl_restrictions_capital { get { return Get("lbl_restrictions_capital"); } }
        internal static string lbl_bonus_capital { get { return Get("lbl_bonus_capital"); } }
        internal static string lbl_write_review { get { return Get("lbl_write_review"); } }
        internal static string lbl_age { get { return Get("lbl_age"); } }
        internal static string btn_navigation { get { return Get("btn_navigation"); } }
        internal static string btn_book { get { return Get("btn_book"); } }
        internal static string lbl_hangover_list { get { return Get("lbl_hangover_list"); } }
        internal static string lbl_hangover_list_description { get { return Get("lbl_hangover_list_description"); } }
        internal static string lbl_presale { get { return Get("lbl_presale"); } }
        internal static string lbl_presale_description { get { return Get("lbl_presale_description"); } }
        internal static string lbl_left { get { return Get("lbl_left"); } }
        internal static string lbl_free { get { return Get("lbl_free"); } }
        internal static string lbl_out_of_stock { get { return Get("lbl_out_of_stock"); } }
        internal static string lbl_soldout { get { return Get("lbl_soldout"); } }
        internal static string err_no_more_tickets { get { return Get("err_no_more_tickets"); } }
        internal static string success_ticket_allert { get { return Get("success_ticket_allert"); } }
        internal static string lbl_special_ticket { get { return Get("lbl_special_ticket"); } }
        internal static string lbl_booked_special_ticket { get { return Get("lbl_booked_special_ticket"); } }
        internal static string lbl_special_ticket_option { get { return Get("lbl_special_ticket_option"); } }
        internal static string lbl_special_ticket_buy { get { return Get("lbl_special_ticket_buy"); } }
        internal static string lbl_special_ticket_reserve { get { return Get("lbl_special_ticket_reserve"); } }
        internal static string lbl_available_tickets { get { return Get("lbl_available_tickets"); } }
        internal static string lbl_open { get { return Get("lbl_open"); } }
        internal static string lbl_views { get { return Get("lbl_views"); } }
        internal static string lbl_favourites { get { return Get("lbl_favourites"); } }
        internal static string lbl_position { get { return Get("lbl_position"); } }
        internal static string lbl_phone { get { return Get("lbl_phone"); } }
        internal static string lbl_website { get { return Get("lbl_website"); } }
        internal static string lbl_facebook { get { return Get("lbl_facebook"); } }
        internal static string lbl_closed { get { return Get("lbl_closed"); } }
        internal static string lbl_in_progress { get { return Get("lbl_in_progress"); } }
        internal static string lbl_scheduled { get { return Get("lbl_scheduled"); } }
        internal static string lbl_concluded { get { return Get("lbl_concluded"); } }
        internal static string lbl_search_event { get { return Get("lbl_search_event"); } }
        internal static string lbl_event_not_found { get { return Get("lbl_event_not_found"); } }
        internal static string btn_report { get { return Get("btn_report"); } }
        internal static string lbl_no_tickets { get { return Get("lbl_no_tickets"); } }
        internal static string lbl_at { get { return Get("lbl_at"); } }
        internal static string lbl_begin_at { get { return Get("lbl_begin_at"); } }
        internal static string lbl_presale_special_ticket { get { return Get("lbl_presale_special_ticket"); } }
        internal static string lbl_map { get { return Get("lbl_map"); } }
        internal static string lbl_no_news { get { return Get("lbl_no_news"); } }
        internal static string lbl_news_unrecognized { get { return Get("lbl_news_unrecognized"); } }
        internal static string lbl_events_to_review { get { return Get("lbl_events_to_review"); } }
        internal static string lbl_home { get { return Get("lbl_home"); } }
        internal static string lbl_your_review { get { return Get("lbl_your_review"); } }
        internal static string lbl_your_favourites { get { return Get("lbl_your_favourites"); } }
        internal static string btn_write_review { get { return Get("btn_write_review"); } }
        internal static string lbl_no_review_status { get { return Get("lbl_no_review_status"); } }
        internal static string lbl_promotion { get { return Get("lbl_promotion"); } }
        internal static string error_not_enough_points { get { return Get("error_not_enough_points"); } }
        internal static string lbl_account { get { return Get("lbl_account"); } }
        internal static string error_no_name { get { return Get("error_no_name"); } }
        internal static string error_no_surname { get { return Get("error_no_surname"); } }
        internal static string error_no_cellphone { get { return Get("error_no_cellphone"); } }
        internal static string lbl_settings { get { return Get("lbl_settings"); } }
        internal static string lbl_profile_img { get { return Get("lbl_profile_img"); } }
        internal static string lbl_name { get { return Get("lbl_name"); } }
        internal static string lbl_name_surname { get { return Get("lbl_name_surname"); } }
        internal static string lbl_country { get { return Get("lbl_country"); } }
        internal static string lbl_privacy { get { return Get("lbl_privacy"); } }
        internal static string lbl_privacy_mode { get { return Get("lbl_privacy_mode"); } }
        internal static string lbl_privacy_description { get { return Get("lbl_privacy_description"); } }
        internal static string lbl_terms_and_conditions { get { return Get("lbl_terms_and_conditions"); } }
        internal static string lbl_legal_notes { get { return Get("lbl_legal_notes"); } }
        internal static string lbl_send_report { get { return Get("lbl_send_report"); } }
        internal static string lbl_report { get { return Get("lbl_report"); } }
        internal static string lbl_report_reason { get { return Get("lbl_report_reason"); } }
        internal static string lbl_logout { get { return Get("lbl_logout"); } }
        internal static string lbl_tutorial { get { return Get("lbl_tutorial"); } }
        internal static string btn_got_it { get { return Get("btn_got_it"); } }
        internal static string lbl_welcome { get { return Get("lbl_welcome"); } }
        internal static string lbl_tweak_distance { get { return Get("lbl_tweak_distance"); } }
        internal static string lbl_open_map { get { return Get("lbl_open_map"); } }
        internal static string lbl_discover { get { return Get("lbl_discover"); } }
        internal static string lbl_discover_event { get { return Get("lbl_discover_event"); } }
        internal static string lbl_tickets_organized { get { return Get("lbl_tickets_organized"); } }
        internal static string lbl_show_you { get { return Get("lbl_show_you"); } }
        internal static string lbl_near_club { get { return Get("lbl_near_club"); } }
        internal static string lbl_near_club_description { get { return Get("lbl_near_club_description"); } }
        internal static string btn_add_favourite { get { return Get("btn_add_favourite"); } }
        internal static string lbl_thank_you { get { return Get("lbl_thank_you"); } }
        internal static string error_report_no_reason { get { return Get("error_report_no_reason"); } }
        internal static string error_report_no_description { get { return Get("error_report_no_description"); } }
        internal static string lbl_thank_you_description { get { return Get("lbl_thank_you_description"); } }
        internal static string lbl_password_recovery { get { return Get("lbl_password_recovery"); } }
        internal static string lbl_recovery_complete { get { return Get("lbl_recovery_complete"); } }
        internal static string lbl_no_recovery_for_auth { get { return Get("lbl_no_recovery_for_auth"); } }
        internal static string lbl_recovery_error { get { return Get("lbl_recovery_error"); } }
        internal static string lbl_total { get { return Get("lbl_total"); } }
        internal static string lbl_card { get { return Get("lbl_card"); } }
        internal static string button_proceed { get { return Get("button_proceed"); } }
        internal static string lbl_select_city { get { return Get("lbl_select_city"); } }
        internal static string error_no_selection { get { return Get("error_no_selection"); } }
        internal static string lbl_region { get { return Get("lbl_region"); } }
        internal static string lbl_city { get { return Get("lbl_city"); } }
        internal static string lbl_review { get { return Get("lbl_review"); } }
        internal static string lbl_title { get { return Get("lbl_title"); } }
        internal static string review_empty_error { get { return Get("review_empty_error"); } }
        internal static string lbl_day { get { return Get("lbl_day"); } }
        internal static string lbl_genere { get { return Get("lbl_genere"); } }
        internal static string lbl_price { get { return Get("lbl_price"); } }
        internal static string lbl_no_search_results { get { return Get("lbl_no_search_results"); } }
        internal static string lbl_Italy { get { return Get("lbl_Italy"); } }
        internal static string lbl_Other { get { return Get("lbl_Other"); } }
    }
}
