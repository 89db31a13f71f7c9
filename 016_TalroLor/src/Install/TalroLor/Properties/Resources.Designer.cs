namespace LanraLioInstall.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanraLioInstall.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string Abstraction_DecryptCmdLnItem_Failure_converting_commandl_line_option_
		{
			get { return ResourceManager.GetString("Abstraction_DecryptCmdLnItem_Failure_converting_commandl_line_option_", resourceCulture); }
		}

		internal static string Abstraction_DetectAlreadyInstalled_LanraLio_
		{
			get { return ResourceManager.GetString("Abstraction_DetectAlreadyInstalled_LanraLio_", resourceCulture); }
		}

		internal static string Abstraction_DetectAlreadyInstalled_FDE_is_already_installed
		{
			get { return ResourceManager.GetString("Abstraction_DetectAlreadyInstalled_FDE_is_already_installed", resourceCulture); }
		}

		internal static string Abstraction_DetectAlreadyInstalled_Install_has_detected_3rdParty_encryption_software
		{
			get { return ResourceManager.GetString("Abstraction_DetectAlreadyInstalled_Install_has_detected_3rdParty_encryption_software", resourceCulture); }
		}

		internal static string Abstraction_DetectAlreadyInstalled_Install_has_detected_another_version_of_LanraLio_is_already_installed__Please_uninstall_it_
		{
			get { return ResourceManager.GetString("Abstraction_DetectAlreadyInstalled_Install_has_detected_another_version_of_LanraLio_is_already_installed__Please_uninstall_it_", resourceCulture); }
		}

		internal static string Abstraction_Main_Invalid_command_line_
		{
			get { return ResourceManager.GetString("Abstraction_Main_Invalid_command_line_", resourceCulture); }
		}

		internal static string Abstraction_Unpack_Unable_to_write_to_tempory_dir_
		{
			get { return ResourceManager.GetString("Abstraction_Unpack_Unable_to_write_to_tempory_dir_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_all_data_successfully_deleted_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_all_data_successfully_deleted_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_are_you_sure_you_want_to_delete_all_data_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_are_you_sure_you_want_to_delete_all_data_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_incorrect_disk_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_incorrect_disk_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_incorrect_PSID_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_incorrect_PSID_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_operation_canceled_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_operation_canceled_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_platform_not_supported_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_platform_not_supported_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_Please_Specify_a_disk_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_Please_Specify_a_disk_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_Please_Specify_a_PSID_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_Please_Specify_a_PSID_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_press_any_key_to_close_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_press_any_key_to_close_", resourceCulture); }
		}

		internal static string Abstraction_WipeSED_PSID_must_be_32_characters_
		{
			get { return ResourceManager.GetString("Abstraction_WipeSED_PSID_must_be_32_characters_", resourceCulture); }
		}

		internal static global::System.Drawing.Bitmap background
		{
			get
			{
				object obj = ResourceManager.GetObject("background", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap bg_fde_console
		{
			get
			{
				object obj = ResourceManager.GetObject("bg_fde_console", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap bg_popupmsg
		{
			get
			{
				object obj = ResourceManager.GetObject("bg_popupmsg", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static string CommandLine_allowunsafe
		{
			get { return ResourceManager.GetString("CommandLine_allowunsafe", resourceCulture); }
		}

		internal static string CommandLine_quiet
		{
			get { return ResourceManager.GetString("CommandLine_quiet", resourceCulture); }
		}

		internal static string DisplayError_A_connection_to_the_PolicyServer_is_needed_to_complete_this_upgrade
		{
			get { return ResourceManager.GetString("DisplayError_A_connection_to_the_PolicyServer_is_needed_to_complete_this_upgrade", resourceCulture); }
		}

		internal static string DisplayError_An_exception_has_occurred
		{
			get { return ResourceManager.GetString("DisplayError_An_exception_has_occurred", resourceCulture); }
		}

		internal static string DisplayError_This_version_of_AlmeZo_Full_Disk_Encryption_is_not_supported_by_this_upgrade_
		{
			get { return ResourceManager.GetString("DisplayError_This_version_of_AlmeZo_Full_Disk_Encryption_is_not_supported_by_this_upgrade_", resourceCulture); }
		}

		internal static string DisplayError_AlmeZo_Full_Disk_Encryption_does_not_appear_to_be_installed_
		{
			get { return ResourceManager.GetString("DisplayError_AlmeZo_Full_Disk_Encryption_does_not_appear_to_be_installed_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_access_files_in_Program_Files_folder_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_access_files_in_Program_Files_folder_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_access_files_in_System32_folder_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_access_files_in_System32_folder_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_access_required_DLLs_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_access_required_DLLs_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_change_cred_for_SED_data_disk_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_change_cred_for_SED_data_disk_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_change_cred_for_SED_system_disk_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_change_cred_for_SED_system_disk_", resourceCulture); }
		}

		internal static string DisplayError_Unable_To_Connect_Service_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_To_Connect_Service_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_detect_the_current_running_version_of_AlmeZo_Full_Disk_Encryption_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_detect_the_current_running_version_of_AlmeZo_Full_Disk_Encryption_", resourceCulture); }
		}

		internal static string DisplayError_Unable_To_Get_Known_Disk_List_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_To_Get_Known_Disk_List_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_release_kernel_file_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_release_kernel_file_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_stop_the_tray_process_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_stop_the_tray_process_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_stop_the_windows_service_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_stop_the_windows_service_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_upgrade_preboot_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_upgrade_preboot_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_write_boot_loader_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_write_boot_loader_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_write_MBR_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_write_MBR_", resourceCulture); }
		}

		internal static string DisplayError_Unable_to_write_preboot_image_
		{
			get { return ResourceManager.GetString("DisplayError_Unable_to_write_preboot_image_", resourceCulture); }
		}

		internal static string ErrMsg_Precheck_failed_1
		{
			get { return ResourceManager.GetString("ErrMsg_Precheck_failed_1", resourceCulture); }
		}

		internal static string ErrMsg_Precheck_failed_2
		{
			get { return ResourceManager.GetString("ErrMsg_Precheck_failed_2", resourceCulture); }
		}

		internal static string ErrMsg_Precheck_failed_KB
		{
			get { return ResourceManager.GetString("ErrMsg_Precheck_failed_KB", resourceCulture); }
		}

		internal static global::System.Drawing.Bitmap popup
		{
			get
			{
				object obj = ResourceManager.GetObject("popup", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static string PreinstallCheck_CanInstall_No_drive_trust_capable_drives_found_
		{
			get { return ResourceManager.GetString("PreinstallCheck_CanInstall_No_drive_trust_capable_drives_found_", resourceCulture); }
		}

		internal static string PreinstallCheck_CanInstall_User_does_not_have_rights_to_access_disk_drive
		{
			get { return ResourceManager.GetString("PreinstallCheck_CanInstall_User_does_not_have_rights_to_access_disk_drive", resourceCulture); }
		}

		internal static string PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder
		{
			get { return ResourceManager.GetString("PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder", resourceCulture); }
		}

		internal static string PreinstallCheck_DriverIsRunning
		{
			get { return ResourceManager.GetString("PreinstallCheck_DriverIsRunning", resourceCulture); }
		}

		internal static string PreinstallCheck_Invalid_Starting_Sector
		{
			get { return ResourceManager.GetString("PreinstallCheck_Invalid_Starting_Sector", resourceCulture); }
		}

		internal static string PreinstallCheck_UEFI_Boot_Exist
		{
			get { return ResourceManager.GetString("PreinstallCheck_UEFI_Boot_Exist", resourceCulture); }
		}

		internal static string PreinstallCheck_UEFI_Not_Support_SED
		{
			get { return ResourceManager.GetString("PreinstallCheck_UEFI_Not_Support_SED", resourceCulture); }
		}

		internal static string PreinstallCheck_Unsupport_Device_path_type
		{
			get { return ResourceManager.GetString("PreinstallCheck_Unsupport_Device_path_type", resourceCulture); }
		}

		internal static string PreinstallChecksFailed
		{
			get { return ResourceManager.GetString("PreinstallChecksFailed", resourceCulture); }
		}

		internal static string Product_Name
		{
			get { return ResourceManager.GetString("Product_Name", resourceCulture); }
		}

		internal static global::System.Drawing.Bitmap EVDABEX
		{
			get
			{
				object obj = ResourceManager.GetObject("EVDABEX", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static string Upgrader_Error_Drivetrust_is_not_supported_in_this_version
		{
			get { return ResourceManager.GetString("Upgrader_Error_Drivetrust_is_not_supported_in_this_version", resourceCulture); }
		}

		internal static string Upgrader_Error_Unable_to_extract_library
		{
			get { return ResourceManager.GetString("Upgrader_Error_Unable_to_extract_library", resourceCulture); }
		}

		internal static string Upgrader_Error_Unable_to_load_library
		{
			get { return ResourceManager.GetString("Upgrader_Error_Unable_to_load_library", resourceCulture); }
		}

		internal static string Upgrader_PromptForReboot
		{
			get { return ResourceManager.GetString("Upgrader_PromptForReboot", resourceCulture); }
		}

		internal static string Upgrader_PromptForShutdown
		{
			get { return ResourceManager.GetString("Upgrader_PromptForShutdown", resourceCulture); }
		}

		internal static string Upgrader_Update_FDE_does_not_appear_to_be_installed_on_this_computer_
		{
			get { return ResourceManager.GetString("Upgrader_Update_FDE_does_not_appear_to_be_installed_on_this_computer_", resourceCulture); }
		}

		internal static string Upgrader_Update_FDE_upgrade_finished
		{
			get { return ResourceManager.GetString("Upgrader_Update_FDE_upgrade_finished", resourceCulture); }
		}

		internal static string Upgrader_Update_FDE_upgrade_has_begun__please_do_not_restart_your_computer_
		{
			get { return ResourceManager.GetString("Upgrader_Update_FDE_upgrade_has_begun__please_do_not_restart_your_computer_", resourceCulture); }
		}

		internal static string Upgrader_Update_FDE_Upgrade_started
		{
			get { return ResourceManager.GetString("Upgrader_Update_FDE_Upgrade_started", resourceCulture); }
		}

		internal static string Upgrader_Update_Success
		{
			get { return ResourceManager.GetString("Upgrader_Update_Success", resourceCulture); }
		}

		internal static string Upgrader_Update_Upgrade_of_FDE_has_finished
		{
			get { return ResourceManager.GetString("Upgrader_Update_Upgrade_of_FDE_has_finished", resourceCulture); }
		}
	}
}
