#pragma warning disable

namespace ValteMex.Diags.Strings
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Resources
    {
        /// <summary>
        ///   Looks up a localized string similar to {0} Event Log.
        /// </summary>
        public static string DIAGNCODE_VB1_5
        {
            get
            {
                return "{0} Event Log";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to System Information.
        /// </summary>
        public static string DIAGNCODE_VB1_4
        {
            get
            {
                return "System Information";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active Diagnostics.
        /// </summary>
        public static string DIAGNCFGDATA_SO0_17
        {
            get
            {
                return "Active Diagnostics";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Crash Dumps.
        /// </summary>
        public static string Diagnostics_Carsh_Dumps_Category_Title
        {
            get
            {
                return "Crash Dumps";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Log Files.
        /// </summary>
        public static string Diagnostics_Log_Files_Category_Title
        {
            get
            {
                return "Log Files";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Configuration Files.
        /// </summary>
        public static string Diagnostics_Configuration_Files_Category_Title
        {
            get
            {
                return "Configuration Files";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Database Configuration and Statistics.
        /// </summary>
        public static string Diagnostics_Database_Configuration_and_Statistics_Category_Title
        {
            get
            {
                return "Database Configuration and Statistics";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to System Information.
        /// </summary>
        public static string Diagnostics_System_Information_Category_Title
        {
            get
            {
                return "System Information";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Database Data.
        /// </summary>
        public static string Diagnostics_Database_Data_Category_Title
        {
            get
            {
                return "Database Data";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to I confirm gathering of credential data.
        /// </summary>
        public static string Diagnostics_Database_Credential_Title
        {
            get
            {
                return "I confirm gathering of credential data";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Case ID cannot be empty.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_21
        {
            get
            {
                return "Case ID cannot be empty.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Case ID should be between 6 and 18 characters long.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_22
        {
            get
            {
                return "Case ID should be between 6 and 18 characters long.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Case ID should only contain alphanumeric characters.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_23
        {
            get
            {
                return "Case ID should only contain alphanumeric characters.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t Skip.
        /// </summary>
        public static string Dont_Skip
        {
            get
            {
                return "Don\'t Skip";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to At least 1 file should be selected..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_41
        {
            get
            {
                return "At least 1 file should be selected.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Total upload size should be less than {0}.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_35
        {
            get
            {
                return "Total upload size should be less than {0}";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Task cannot be executed on current database platform .
        /// </summary>
        public static string Diagnostics_Task_Disabled_Tooltip
        {
            get
            {
                return "Task cannot be executed on current database platform";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name cannot be empty.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_27
        {
            get
            {
                return "Name cannot be empty.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name should be between 3 and 70 characters long..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_28
        {
            get
            {
                return "Name should be between 3 and 70 characters long.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name should be alphanumeric..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_29
        {
            get
            {
                return "Name should be alphanumeric.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Skip log files older than:.
        /// </summary>
        public static string DIAGNCODE_VB1_6
        {
            get
            {
                return "Skip log files older than:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to E-mail cannot be empty.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_24
        {
            get
            {
                return "E-mail cannot be empty.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to E-mail should be between 5 and 254 characters long..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_25
        {
            get
            {
                return "E-mail should be between 5 and 254 characters long.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This is not a valid e-mail, please check your spelling.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_26
        {
            get
            {
                return "This is not a valid e-mail, please check your spelling.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to E-mail addresses are not the same!.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_32
        {
            get
            {
                return "E-mail addresses are not the same!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quick data filters:.
        /// </summary>
        public static string Diagnostics_Quick_Data_Filters_Caption
        {
            get
            {
                return "Quick data filters:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save diagnostics to:.
        /// </summary>
        public static string Diagnostics_Save_Diagnostics_To_Caption
        {
            get
            {
                return "Save diagnostics to:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comments and Attachments (screenshots, PCAP files, SNMP walks).
        /// </summary>
        public static string Diagnostics_Comments_And_Attachments_Expander_Caption
        {
            get
            {
                return "Comments and Attachments (screenshots, PCAP files, SNMP walks)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comments:.
        /// </summary>
        public static string Diagnostics_Comments_Caption
        {
            get
            {
                return "Comments:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter the date and time the issue last occurred (if you have faced one).
        /// </summary>
        public static string Diagnotics_Attachments_Calendar_Caption
        {
            get
            {
                return "Please enter the date and time the issue last occurred (if you have faced one)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Attachment files:.
        /// </summary>
        public static string Diagnostics_Attachment_Files_Caption
        {
            get
            {
                return "Attachment files:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ATTACH.
        /// </summary>
        public static string Diagnostics_Attach_Files_Button_Caption
        {
            get
            {
                return "ATTACH";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DELETE.
        /// </summary>
        public static string Diagnostics_Delete_Attached_Files_Button_Caption
        {
            get
            {
                return "DELETE";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Advanced Data Collection Options.
        /// </summary>
        public static string Diagnostics_Advanced_Options_Check_Caption
        {
            get
            {
                return "Advanced Data Collection Options";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to START AND SAVE DIAGNOSTICS.
        /// </summary>
        public static string Diagnostics_Start_Diagnostics
        {
            get
            {
                return "START AND SAVE DIAGNOSTICS";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BROWSE.
        /// </summary>
        public static string Diagnostics_Browse_Command_Caption
        {
            get
            {
                return "BROWSE";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Keep data selection.
        /// </summary>
        public static string Diagnostics_Keep_Data_Selection_Checkbox_Caption
        {
            get
            {
                return "Keep data selection";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Included data ({0} of {1} selected - {2} unavailable).
        /// </summary>
        public static string Diagnostics_Data_To_Be_Included_With_Unavailable_Label
        {
            get
            {
                return "Included data ({0} of {1} selected - {2} unavailable)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Included data ({0} of {1} selected).
        /// </summary>
        public static string Diagnostics_Data_To_Be_Included_Label
        {
            get
            {
                return "Included data ({0} of {1} selected)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ValteMex recommends that you collect diagnostics immediately after an issue occurs.
        /// </summary>
        public static string Diagnostics_Advise_Message
        {
            get
            {
                return "ValteMex recommends that you collect diagnostics immediately after an issue occurs";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Issue last occurred at: .
        /// </summary>
        public static string Diagnotics_Issue_Time_Text
        {
            get
            {
                return "Issue last occurred at: ";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter valid date when the issue was reproduced last time..
        /// </summary>
        public static string Diagnostics_Date_Error_Dialog_Message
        {
            get
            {
                return "Please enter valid date when the issue was reproduced last time.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wrong issue occurrence date.
        /// </summary>
        public static string Diagnostics_Date_Error_Dialog_Caption
        {
            get
            {
                return "Wrong issue occurrence date";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; already exists.
        /// </summary>
        public static string Diagnostics_Confirm_Overwrite_File_Question
        {
            get
            {
                return "\'{0}\' already exists";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save As.
        /// </summary>
        public static string Diagnostics_Confirm_Overwrite_File_Dialog_Title
        {
            get
            {
                return "Save As";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &quot;Unassigned&quot; Tasks.
        /// </summary>
        public static string Diagnostics_Category_Without_Category
        {
            get
            {
                return "\"Unassigned\" Tasks";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 1 day.
        /// </summary>
        public static string DIAGNCODE_VB1_7
        {
            get
            {
                return "1 day";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} days.
        /// </summary>
        public static string DIAGNCODE_VB1_8
        {
            get
            {
                return "{0} days";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next steps:.
        /// </summary>
        public static string Diagnostics_Outview_NextSteps_Caption
        {
            get
            {
                return "Next steps:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You can use the.
        /// </summary>
        public static string Diagnostics_Outview_NextSteps_Detail
        {
            get
            {
                return "You can use the";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FTP and MFT file transfer software to upload your diagnostics.  Please contact support for upload instructions if you do not already have a link..
        /// </summary>
        public static string Diagnostics_Outview_Has_Support_Case
        {
            get
            {
                return "FTP and MFT file transfer software to upload your diagnostics.  Please contact support for upload instructions if you do not already have a link.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to If you don&apos;t have an active support case - start one:.
        /// </summary>
        public static string Diagnostics_Outview_No_Support_Case
        {
            get
            {
                return "If you don\'t have an active support case - start one:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please inform your support representative in order to confirm your files have been received. Support is not automatically notified when files are waiting..
        /// </summary>
        public static string Diagnostics_Outview_InformSupport_Caption
        {
            get
            {
                return "Please inform your support representative in order to confirm your files have been received. Support is not automatically notified when files are waiting.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You must have a case already open with support in order to upload diagnostics. You can find more information on how to open a case and work with support here:.
        /// </summary>
        public static string Diagnostics_Outview_Create_Support_Case
        {
            get
            {
                return "You must have a case already open with support in order to upload diagnostics. You can find more information on how to open a case and work with support here:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Working with Support.
        /// </summary>
        public static string Diagnostics_Outview_Working_With_Support
        {
            get
            {
                return "Working with Support";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ValteMex Serv-U.
        /// </summary>
        public static string Diagnostics_Outview_Create_Support_Ticket
        {
            get
            {
                return "ValteMex Serv-U";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to TITLE.
        /// </summary>
        public static string Diagnostics_Issue_Table_Title_Column
        {
            get
            {
                return "TITLE";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KB.
        /// </summary>
        public static string Diagnostics_Issue_Table_KB_Column
        {
            get
            {
                return "KB";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DESCRIPTION.
        /// </summary>
        public static string Diagnostics_Issue_Table_Description_Column
        {
            get
            {
                return "DESCRIPTION";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to RESOLUTION.
        /// </summary>
        public static string Diagnostics_Issue_Table_Resolution_Header
        {
            get
            {
                return "RESOLUTION";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DISCOVERED.
        /// </summary>
        public static string Diagnostics_Issue_Table_Discovered_Column
        {
            get
            {
                return "DISCOVERED";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (Expand for more details).
        /// </summary>
        public static string Diagnostics_Issue_Table_ExpandHint
        {
            get
            {
                return "(Expand for more details)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to See KB .
        /// </summary>
        public static string Diagnostics_Issue_Table_SeeKbTextPrefix
        {
            get
            {
                return "See KB ";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ..
        /// </summary>
        public static string Diagnostics_Issue_Table_SeeKbTextSuffix
        {
            get
            {
                return ".";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Diagnostics were successfully generated to file..
        /// </summary>
        public static string Diagnostics_Success_Text
        {
            get
            {
                return "Diagnostics were successfully generated to file.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OPEN FILE LOCATION.
        /// </summary>
        public static string Diagnostics_Open_File_Location_Caption
        {
            get
            {
                return "OPEN FILE LOCATION";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FINISH.
        /// </summary>
        public static string Diagnostics_Finish_Button
        {
            get
            {
                return "FINISH";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to UPLOAD FILES.
        /// </summary>
        public static string Diagnostics_SendDiagnostics_Button
        {
            get
            {
                return "UPLOAD FILES";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Searching for known issues....
        /// </summary>
        public static string Diagnostics_Outcome_Searching_for_issues_Message
        {
            get
            {
                return "Searching for known issues...";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File size: {0} {1}.
        /// </summary>
        public static string Diagnostics_Size_Of_The_File_Message
        {
            get
            {
                return "File size: {0} {1}";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ValteMex Diagnostics.
        /// </summary>
        public static string DIAGNCODE_VB1_1
        {
            get
            {
                return "ValteMex Diagnostics";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Collects current system status, database information and log files for ValteMex Support..
        /// </summary>
        public static string Diagnostics_Window_Caption
        {
            get
            {
                return "Collects current system status, database information and log files for ValteMex Support.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gathering diagnostics data....
        /// </summary>
        public static string DIAGNCODE_VB1_3
        {
            get
            {
                return "Gathering diagnostics data...";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Diagnostics_Cancel_Caption
        {
            get
            {
                return "Cancel";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Saving: {0}.
        /// </summary>
        public static string Diagnostics_Progress_Storing_Label
        {
            get
            {
                return "Saving: {0}";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to and {0} other tasks....
        /// </summary>
        public static string Diagnostics_Progress_More_Running_Task
        {
            get
            {
                return "and {0} other tasks...";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send Diagnostics to ValteMex.
        /// </summary>
        public static string DIAGNCODE_IO1_1
        {
            get
            {
                return "Send Diagnostics to ValteMex";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your full name.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_1
        {
            get
            {
                return "Your full name";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your e-mail address.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_3
        {
            get
            {
                return "Your e-mail address";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Confirm e-mail address.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_4
        {
            get
            {
                return "Confirm e-mail address";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Case ID #.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_5
        {
            get
            {
                return "Case ID #";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message/Description.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_6
        {
            get
            {
                return "Message/Description";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Files to upload (max {0}):.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_40
        {
            get
            {
                return "Files to upload (max {0}):";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Resume.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_8
        {
            get
            {
                return "Resume";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pause.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_9
        {
            get
            {
                return "Pause";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_10
        {
            get
            {
                return "Cancel";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Upload diagnostic files.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_11
        {
            get
            {
                return "Upload diagnostic files";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add files to upload.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_13
        {
            get
            {
                return "Add files to upload";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_14
        {
            get
            {
                return "Remove";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Total upload size.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_34
        {
            get
            {
                return "Total upload size";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your file(s) have been uploaded successfully!.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_20
        {
            get
            {
                return "Your file(s) have been uploaded successfully!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Size limitation warning.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_36
        {
            get
            {
                return "Size limitation warning";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File(s) upload was canceled.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_16
        {
            get
            {
                return "File(s) upload was canceled";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Files not uploaded!.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_17
        {
            get
            {
                return "Files not uploaded!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File upload failed with error: {0}.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_18
        {
            get
            {
                return "File upload failed with error: {0}";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not upload file(s) to ValteMex..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_37
        {
            get
            {
                return "Could not upload file(s) to ValteMex.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please follow the standard diagnostic upload procedure..
        /// </summary>
        public static string DIAGNCFGDATA_IO1_39
        {
            get
            {
                return "Please follow the standard diagnostic upload procedure.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your file(s) have been successfully uploaded!.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_38
        {
            get
            {
                return "Your file(s) have been successfully uploaded!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Upload has finished successfully!.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_19
        {
            get
            {
                return "Upload has finished successfully!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Upload has finished unsuccessfully. Reason: {0}.
        /// </summary>
        public static string DIAGNCFGDATA_IO1_15
        {
            get
            {
                return "Upload has finished unsuccessfully. Reason: {0}";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Want to troubleshoot the issue by yourself?.
        /// </summary>
        public static string Diagnostics_Active_Diagnostics_Hint
        {
            get
            {
                return "Want to troubleshoot the issue by yourself?";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Try.
        /// </summary>
        public static string Diagnostics_Active_Diagnostics_Caption_Prefix
        {
            get
            {
                return "Try";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        public static string Diagnostics_Active_Diagnostics_Caption_Suffix
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ValteMex Active Diagnostics.
        /// </summary>
        public static string Diagnostics_Active_Diagnostics_Caption
        {
            get
            {
                return "ValteMex Active Diagnostics";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy All Active Diagnostics Output Files.
        /// </summary>
        public static string DIAGNCFGDATA_SO0_19
        {
            get
            {
                return "Copy All Active Diagnostics Output Files";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Run Active Diagnostics.
        /// </summary>
        public static string DIAGNCFGDATA_SO0_18
        {
            get
            {
                return "Run Active Diagnostics";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Known issues discovered based on the diagnostic data:.
        /// </summary>
        public static string Diagnostics_Outcome_Issues_Found
        {
            get
            {
                return "Known issues discovered based on the diagnostic data:";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not find any known issues based on the diagnostic data..
        /// </summary>
        public static string Diagnostics_Outcome_No_known_issues_were_found
        {
            get
            {
                return "Could not find any known issues based on the diagnostic data.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ValteMex Active Diagnostics is not currently installed.  Would you like to install it?.
        /// </summary>
        public static string DIAGNCODE_VB1_14
        {
            get
            {
                return "ValteMex Active Diagnostics is not currently installed.  Would you like to install it?";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Install Active Diagnostics?.
        /// </summary>
        public static string DIAGNCODE_VB1_15
        {
            get
            {
                return "Install Active Diagnostics?";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Active Diagnostics program was not found in the Registry. This may be the result of a corrupt installation. If you want to run Active Diagnostics, you should reinstall your ValteMex products to reinstall the Active Diagnostics executable..
        /// </summary>
        public static string DIAGNCODE_VB1_10
        {
            get
            {
                return "The Active Diagnostics program was not found in the Registry. This may be the result of a corrupt installation. If you want to run Active Diagnostics, you should reinstall your ValteMex products to reinstall the Active Diagnostics executable.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active Diagnostics Not Found.
        /// </summary>
        public static string DIAGNCODE_VB1_11
        {
            get
            {
                return "Active Diagnostics Not Found";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Active Diagnostics program was not found in the expected folder. This may be the result of a corrupt installation. If you want to run Active Diagnostics, you should reinstall your ValteMex products to reinstall the Active Diagnostics executable..
        /// </summary>
        public static string DIAGNCODE_VB1_12
        {
            get
            {
                return "The Active Diagnostics program was not found in the expected folder. This may be the result of a corrupt installation. If you want to run Active Diagnostics, you should reinstall your ValteMex products to reinstall the Active Diagnostics executable.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active Diagnostics Not Found.
        /// </summary>
        public static string DIAGNCODE_VB1_13
        {
            get
            {
                return "Active Diagnostics Not Found";
            }
        }
    }
}
