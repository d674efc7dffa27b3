/*
 * Supplies the named notification properties for a given net object type. Each property pairs a
 * display name with a ${...} value token. Built-in per-owner defaults are merged with settings
 * read from .plugin XML files in the AlertingPlugins folder under the install path. Both sources
 * are static dictionaries keyed by owner name. The plugin dictionary is filled lazily on the first
 * GetAlertNotificationProperties call and then kept for the life of the process. For each owner
 * found in either source, plugin settings for the requested type win, and the built-in ones are
 * used only when the plugin source has no setting for that owner and type. Internal test setters
 * replace or seed the same static dictionaries, which changes what every instance returns.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.Linq;

	using Logging;
	using Models;

	using Orion.Common;

	/// <summary>
	/// Alert Notification Properties loader from plugin XML files
	/// </summary>
	internal class AlertNotificationPropertiesLoader : IAlertNotificationPropertiesLoader
	{
		/// <summary>
		/// Static, so one logger serves every instance; it receives the debug and error messages
		/// written by the static loading methods below.
		/// </summary>
		private static readonly Log _log = new Log();

		/// <summary>
		/// Folder name joined to the install path in LoadCustomProperties; only files directly
		/// inside it are read, never subfolders.
		/// </summary>
		private const string _alertingPluginsDir = "AlertingPlugins";
		/// <summary>
		/// Search pattern for plugin files; any other file in the folder is ignored.
		/// </summary>
		private const string _pluginFilePattern = "*.plugin";

		/// <summary>
		/// Owner name to plugin-defined settings. Null means the plugin folder has not been read
		/// yet. LoadCustomProperties sets it to a non-null dictionary before touching the disk, so
		/// the folder is read at most once per process, even when the folder is missing or the read
		/// fails. It uses the default string comparer, so owner names here match case-sensitively,
		/// unlike the built-in dictionary.
		/// </summary>
		private static Dictionary<string, List<AlertNotificationSettings>> _customNotificationSettings;
		/// <summary>
		/// Built-in settings grouped by owner name, compared with OrdinalIgnoreCase so "core" and
		/// "Core" reach the same entry. Each AlertNotificationSettings pairs a net object type with
		/// the properties shown for it. A type can appear under several owners, and every matching
		/// owner contributes. These defaults are used for an owner and type only when the plugin
		/// lookup returns null for that pair.
		/// </summary>
		private static Dictionary<string, List<AlertNotificationSettings>> _defaultNotificationSettings =
			new Dictionary<string, List<AlertNotificationSettings>>(StringComparer.OrdinalIgnoreCase)
			{
				{
					"Core",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Node",
							new[]
							{
								new AlertNotificationProperty
								{
									// The Value is returned exactly as written here, token braces
									// included; this class never expands it.
									Name = "IP Address",
									Value = "${IP_Address}"
								},
								new AlertNotificationProperty
								{
									Name = "Object Sub Type",
									Value = "${ObjectSubType}"
								},
								new AlertNotificationProperty
								{
									Name = "Status Description",
									Value = "${StatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Node Name",
									Value = "${SysName}"
								},
								new AlertNotificationProperty
								{
									Name = "Vendor",
									Value = "${Vendor}"
								}
							}),
						new AlertNotificationSettings(
							"Volume",
							new[]
							{
								new AlertNotificationProperty
								{
									// Type names such as "Volume" are compared with ordinal,
									// case-sensitive equality in GetNotificationProperties, so a
									// caller passing "volume" gets none of these properties.
									Name = "Full Name",
									Value = "${FullName}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${Status}"
								},
								new AlertNotificationProperty
								{
									Name = "Volume Percent Used",
									Value = "${VolumePercentUsed}"
								},
								new AlertNotificationProperty
								{
									Name = "Volume Size",
									Value = "${VolumeSize}"
								},
								new AlertNotificationProperty
								{
									Name = "Volume Type",
									Value = "${VolumeType}"
								}
							}),
						new AlertNotificationSettings(
							"Group",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Group Status Name",
									Value = "${GroupStatusName}"
								},
								new AlertNotificationProperty
								{
									Name = "Group Status Description",
									Value = "${GroupStatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Group Name",
									Value = "${GroupName}"
								}
							}),
						new AlertNotificationSettings(
							"Group Member",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Group Name",
									Value = "${GroupName}"
								},
								new AlertNotificationProperty
								{
									Name = "Group Member Full Name",
									Value = "${GroupMemberFullName}"
								},
								new AlertNotificationProperty
								{
									Name = "Group Member Status Description",
									Value = "${GroupMemberStatusDescription}"
								}
							}),
						new AlertNotificationSettings(
							"Polling Engines",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Amount of Elements",
									Value = "${Elements}"
								},
								new AlertNotificationProperty
								{
									Name = "Eval Days Left",
									Value = "${EvalDaysLeft}"
								},
								new AlertNotificationProperty
								{
									Name = "Evaluation",
									Value = "${Evaluation}"
								},
								new AlertNotificationProperty
								{
									Name = "IP Address",
									Value = "${IP}"
								},
								new AlertNotificationProperty
								{
									Name = "Server Name",
									Value = "${ServerName}"
								},
								new AlertNotificationProperty
								{
									Name = "Server Type",
									Value = "${ServerType}"
								},
								new AlertNotificationProperty
								{
									Name = "Windows Version",
									Value = "${WindowsVersion}"
								}
							}),
						new AlertNotificationSettings(
							"Auditing Events",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Account name",
									Value = "${AccountID}"
								},
								new AlertNotificationProperty
								{
									Name = "Audit Event Message",
									Value = "${AuditEventMessage}"
								},
								new AlertNotificationProperty
								{
									Name = "Time Logged (Utc)",
									Value = "${TimeLoggedUtc}"
								}
							})
					}
				},
				{
					"NPM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Custom Node Table Poller",
							new[]
							{
								new AlertNotificationProperty
								{
									// Each custom poller kind is its own type string; asking for
									// "Custom Node Poller" returns only that setting's single
									// property, because matching is on the whole string.
									Name = "Full Label ",
									Value = "${FullLabel}"
								}
							}),
						new AlertNotificationSettings(
							"Custom Node Poller",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Assignment Name ",
									Value = "${AssignmentName}"
								}
							}),

						new AlertNotificationSettings(
							"Custom Interface Poller",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Assignment Name ",
									Value = "${AssignmentName}"
								}
							}),

						new AlertNotificationSettings(
							"EnergyWise Entity",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "EnergyWise Entity Caption ",
									Value = "${EnergyWiseCaption}"
								},
								new AlertNotificationProperty
								{
									Name = "EnergyWise Entity Current Level ",
									Value = "${EnergyWiseCurrentLevelString}"
								}
							}),

						new AlertNotificationSettings(
							"Fibre Channel Unit",
							new[]
							{
								new AlertNotificationProperty
								{
									// Several types below reuse the same ${Name} token under
									// different display names; a property belongs to a type only
									// by sitting in that type's setting.
									Name = "Fibre Channel Unit Name ",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Unit WWN ",
									Value = "${ConnUnitID}"
								}
							}),

						new AlertNotificationSettings(
							"Fibre Channel Sensor",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Sensor Name ",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Sensor Characteristic Description ",
									Value = "${Characteristic_Description}"
								}
							}),


						new AlertNotificationSettings(
							"Fibre Channel Port",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Port Index ",
									Value = "${PortIndex}"
								},
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Port WWN ",
									Value = "${WWN}"
								}
							}),

						new AlertNotificationSettings(
							"Fibre Channel Revision",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Fibre Channel Revision Description ",
									Value = "${RevisionDescription}"
								}
							}),

						new AlertNotificationSettings(
							"VSAN",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "VSAN Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Manager",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Manager Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Fabric",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Fabric Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Chassis",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Chassis Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Blade",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Blade Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Fan",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Fan Name ",
									Value = "${Name}"
								}
							}),

						new AlertNotificationSettings(
							"UCS Psu",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "UCS Psu Name ",
									Value = "${Name}"
								}
							})
					}
				},
				{
					"Wireless",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Wireless Access Point",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name ",
									Value = "${AP_Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Mac Address ",
									Value = "${AP_MAC}"
								},
								new AlertNotificationProperty
								{
									Name = "Type ",
									Value = "${AP_Type}"
								}
							}),

						new AlertNotificationSettings(
							"Wireless Controller",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name ",
									Value = "${Controller_Name}"
								},
								new AlertNotificationProperty
								{
									Name = "IP Address ",
									Value = "${Controller_IPAddress}"
								}
							}),
					}
				},
				{
					"Interfaces",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Interface",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name ",
									Value = "${InterfaceName}"
								},
								new AlertNotificationProperty
								{
									Name = "Type Description ",
									Value = "${InterfaceTypeDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Status ",
									Value = "${Status}"
								}
							}),
					}
				},
				{
					"F5",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"F5 Devices",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Caption ",
									Value = "${Caption}"
								},
								new AlertNotificationProperty
								{
									Name = "Product Name ",
									Value = "${ProductName}"
								}
							}),
					}
				},
				{
					"IVIM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Virtual Machine",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Host Node Name ",
									Value = "${HostNodeName}"
								},
								new AlertNotificationProperty
								{
									Name = "Display Name",
									Value = "${DisplayName}"
								},
								new AlertNotificationProperty
								{
									Name = "Operating System",
									Value = "${OperatingSystem}"
								},
								new AlertNotificationProperty
								{
									Name = "Virtual Machine State ",
									Value = "${GuestState}"
								},
								new AlertNotificationProperty
								{
									Name = "Platform ",
									Value = "${PlatformName}"
								}
							}),
					}
				},
				{
					"SAM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"APM: Application",
							new[]
							{
								new AlertNotificationProperty
								{
									// The "APM: " prefix is part of the type string itself, so the
									// caller's netObjectType must include it for these settings to
									// match.
									Name = "Application Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Application Status",
									Value = "${Availability}"
								}
							}),

						new AlertNotificationSettings(
							"APM: Component",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Component Name",
									Value = "${ComponentName}"
								},
								new AlertNotificationProperty
								{
									Name = "Component Type Name",
									Value = "${DisplayType}"
								},
								new AlertNotificationProperty
								{
									Name = "Component Status",
									Value = "${ComponentStatus}"
								},
								new AlertNotificationProperty
								{
									Name = "Statistic Data",
									Value = "${StatisticData}"
								},
								new AlertNotificationProperty
								{
									Name = "Component Message",
									Value = "${ComponentMessage}"
								},
							}),
					}
				},
				{
					"HardwareHealth",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Hardware",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Hardware Status Description",
									Value = "${HardwareStatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Manufacturer",
									Value = "${Manufacturer}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Model",
									Value = "${Model}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Service Tag",
									Value = "${ServiceTag}"
								},
							}),

						new AlertNotificationSettings(
							"Hardware Type",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Hardware Type Name",
									Value = "${TypeName}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Type Status Description",
									Value = "${HardwareTypeStatusDescription}"
								}
							}),

						new AlertNotificationSettings(
							"Hardware Sensor",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Hardware Sensor Display Name",
									Value = "${SensorDisplayName}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Sensor Value",
									Value = "${SensorValue}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Sensor Unit",
									Value = "${SensorUnit}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Sensor Status Description",
									Value = "${SensorOrionStatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Hardware Sensor Original Status",
									Value = "${SensorOriginalStatus}"
								},
							}),
					}
				},
				{
					"SEUM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Transaction",
							new[]
							{
								new AlertNotificationProperty
								{
									// SEUM defines both unprefixed types such as "Transaction" and
									// prefixed ones such as "SEUM: Transaction" with identical
									// property lists, so either spelling returns the same six
									// properties.
									Name = "Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Description",
									Value = "${Description}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${StatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Duration",
									Value = "${Duration}"
								},
								new AlertNotificationProperty
								{
									Name = "Error Message",
									Value = "${ErrorMessage}"
								},
								new AlertNotificationProperty
								{
									Name = "Steps With Status",
									Value = "${StepsWithStatusFormatted}"
								},
							}),

						new AlertNotificationSettings(
							"Step",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Step Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Transaction Name",
									Value = "${TransactionName}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${StatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Duration",
									Value = "${Duration}"
								},
								new AlertNotificationProperty
								{
									Name = "Error Message",
									Value = "${ErrorMessage}"
								},
							}),

						new AlertNotificationSettings(
							"Location",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Hostname",
									Value = "${Hostname}"
								},
								new AlertNotificationProperty
								{
									Name = "IP",
									Value = "${IP}"
								},
								new AlertNotificationProperty
								{
									Name = "Load Percentage For Last 30 min",
									Value = "${AvgLoadPercentageLast30min}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${ConnectionStatus}"
								},
								new AlertNotificationProperty
								{
									Name = "Status Message",
									Value = "${ConnectionStatusMessage}"
								}
							}),

						new AlertNotificationSettings(
							"Step Request",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Step Name",
									Value = "${StepFullName}"
								},
								new AlertNotificationProperty
								{
									Name = "Url",
									Value = "${Url}"
								},
								new AlertNotificationProperty
								{
									Name = "MimeType",
									Value = "${MimeType}"
								},
								new AlertNotificationProperty
								{
									Name = "Status Code",
									Value = "${StatusCode}"
								},
								new AlertNotificationProperty
								{
									Name = "Duration in Seconds",
									Value = "${TotalDurationS}"
								}
							}),

						new AlertNotificationSettings(
							"SEUM: Transaction",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Description",
									Value = "${Description}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${StatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Duration",
									Value = "${Duration}"
								},
								new AlertNotificationProperty
								{
									Name = "Error Message",
									Value = "${ErrorMessage}"
								},
								new AlertNotificationProperty
								{
									Name = "Steps With Status",
									Value = "${StepsWithStatusFormatted}"
								},
							}),

						new AlertNotificationSettings(
							"SEUM: Step",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Step Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Transaction Name",
									Value = "${TransactionName}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${StatusDescription}"
								},
								new AlertNotificationProperty
								{
									Name = "Duration",
									Value = "${Duration}"
								},
								new AlertNotificationProperty
								{
									Name = "Error Message",
									Value = "${ErrorMessage}"
								},
							}),

						new AlertNotificationSettings(
							"SEUM: Location",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Name",
									Value = "${Name}"
								},
								new AlertNotificationProperty
								{
									Name = "Hostname",
									Value = "${Hostname}"
								},
								new AlertNotificationProperty
								{
									Name = "IP",
									Value = "${IP}"
								},
								new AlertNotificationProperty
								{
									Name = "Load Percentage For Last 30 min",
									Value = "${AvgLoadPercentageLast30min}"
								},
								new AlertNotificationProperty
								{
									Name = "Status",
									Value = "${ConnectionStatus}"
								},
								new AlertNotificationProperty
								{
									Name = "Status Message",
									Value = "${ConnectionStatusMessage}"
								}
							})
					}
				},
				{
					"VNQM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"VoIP Infrastructure",
							new[]
							{
								new AlertNotificationProperty
								{
									// "VoIP Infrastructure" and "VoIP CallManager" share two
									// properties, but a request returns only the list of the
									// requested type, never a merge of similar types.
									Name = "Node Name",
									Value = "${NodeName}"
								},
								new AlertNotificationProperty
								{
									Name = "Node Status",
									Value = "${Status}"
								}
							}),

						new AlertNotificationSettings(
							"VoIP CallManager",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Node Name",
									Value = "${NodeName}"
								},
								new AlertNotificationProperty
								{
									Name = "Node Status",
									Value = "${Status}"
								},
								new AlertNotificationProperty
								{
									Name = "Total Phones",
									Value = "${TotalPhones}"
								},
								new AlertNotificationProperty
								{
									Name = "Total Gateways",
									Value = "${TotalGateways}"
								},
								new AlertNotificationProperty
								{
									Name = "Registered Phones",
									Value = "${RegisteredPhones}"
								},
								new AlertNotificationProperty
								{
									Name = "Registered Gateways",
									Value = "${RegisteredGateways}"
								},
								new AlertNotificationProperty
								{
									Name = "CallManager",
									Value = "${Caption}"
								}
							}),

						new AlertNotificationSettings(
							"VoIP Phone",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Phone Name",
									Value = "${PhoneDeviceName}"
								},
								new AlertNotificationProperty
								{
									Name = "Phone Status",
									Value = "${Status}"
								},
								new AlertNotificationProperty
								{
									Name = "Phone Region",
									Value = "${PhoneRegion}"
								},
								new AlertNotificationProperty
								{
									Name = "Phone Status",
									Value = "${Status}"
								},
								new AlertNotificationProperty
								{
									Name = "IP Address",
									Value = "${IPAddress}"
								},
								new AlertNotificationProperty
								{
									Name = "Location",
									Value = "${Location}"
								},
								new AlertNotificationProperty
								{
									Name = "Extension",
									Value = "${Extension}"
								}
							}),

						new AlertNotificationSettings(
							"VoIP Region",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Region Name",
									Value = "${RegionName}"
								},
								new AlertNotificationProperty
								{
									Name = "Failed Call Percentage",
									Value = "${FailedCallPercentage}"
								},
								new AlertNotificationProperty
								{
									Name = "Average Jitter",
									Value = "${AvgJitter}"
								},
								new AlertNotificationProperty
								{
									Name = "Average PacketLoss",
									Value = "${AvgPacketLoss}"
								},
								new AlertNotificationProperty
								{
									Name = "Average MOS",
									Value = "${AvgMOS}"
								},
								new AlertNotificationProperty
								{
									Name = "Average Latency",
									Value = "${AvgLatency}"
								}
							}),

						new AlertNotificationSettings(
							"IP SLA QoS",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Source Node Name  ",
									Value = "${DisplaySource}"
								},
								new AlertNotificationProperty
								{
									Name = "Target Node Name ",
									Value = "${DisplayTarget}"
								},
								new AlertNotificationProperty
								{
									Name = "Operation Type Name ",
									Value = "${OperationTypeName}"
								},
								new AlertNotificationProperty
								{
									Name = "Operation Status ",
									Value = "${OperationStatusName}"
								},
								new AlertNotificationProperty
								{
									Name = "Source Node Status ",
									Value = "${SourceNodeStatus}"
								},
								new AlertNotificationProperty
								{
									Name = "Target Node Status ",
									Value = "${TargetNodeStatus}"
								},
								new AlertNotificationProperty
								{
									Name = "Jitter ",
									Value = "${Jitter}"
								},
								new AlertNotificationProperty
								{
									Name = "Latency ",
									Value = "${Latency}"
								},
								new AlertNotificationProperty
								{
									Name = "MOS ",
									Value = "${MOS}"
								},
								new AlertNotificationProperty
								{
									Name = "Packet Loss",
									Value = "${PacketLoss}"
								},
								new AlertNotificationProperty
								{
									Name = "Round Trip Time ",
									Value = "${RoundTripTime}"
								},
								new AlertNotificationProperty
								{
									Name = "TCP Connect Round Trip Time ",
									Value = "${TcpConnectRtt}"
								},
								new AlertNotificationProperty
								{
									Name = "HTTP Round Trip Time ",
									Value = "${HttpRtt}"
								},
								new AlertNotificationProperty
								{
									Name = "DNS Round Trip Time ",
									Value = "${DnsRtt}"
								}
							}),

						new AlertNotificationSettings(
							"VoIP Gateway",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Gateway Name ",
									Value = "${GatewayDeviceName}"
								},
								new AlertNotificationProperty
								{
									Name = "IP Address ",
									Value = "${IPAddress}"
								},
								new AlertNotificationProperty
								{
									Name = "Gateway Status ",
									Value = "${Status}"
								},
								new AlertNotificationProperty
								{
									Name = "Gateway Region ",
									Value = "${GatewayRegion}"
								}
							}),

						new AlertNotificationSettings(
							"VoIP Call Details",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Calling Party Number ",
									Value = "${CallingPartyNumber}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination Device Name ",
									Value = "${DestDeviceName}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination Jitter ",
									Value = "${DestJitter}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination Latency ",
									Value = "${DestLatency}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination Packet Loss ",
									Value = "${DestPacketLoss}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination MOS ",
									Value = "${DestMOS}"
								},
								new AlertNotificationProperty
								{
									Name = "Destination Cause value ",
									Value = "${DestCause_value}"
								},
								new AlertNotificationProperty
								{
									Name = "Final Called Party Number ",
									Value = "${FinalCalledPartyNumber}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Device Name ",
									Value = "${OrigDeviceName}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Called Party Number ",
									Value = "${OriginalCalledPartyNumber}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Jitter ",
									Value = "${OrigJitter}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Latency ",
									Value = "${OrigLatency}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination MOS ",
									Value = "${OrigMOS}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Packet Loss ",
									Value = "${OrigPacketLoss}"
								},
								new AlertNotificationProperty
								{
									Name = "Origination Cause value ",
									Value = "${OrigCause_value}"
								}
							})
					}
				},
				{
					"IPAM",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"IPAM Networks",
							new[]
							{
								new AlertNotificationProperty
								{
									// The caller receives Name as the label and the Value token
									// unchanged; the two need not share wording, as here.
									Name = "Display Name",
									Value = "${FriendlyName}"
								},

								new AlertNotificationProperty
								{
									Name = "Group Type",
									Value = "${GroupType}"
								},
								new AlertNotificationProperty
								{
									Name = "Network Address",
									Value = "${Address}"
								},
								new AlertNotificationProperty
								{
									Name = "CIDR",
									Value = "${CIDR}"
								}
							})
					}
				},
				{
					"UDT",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"Watch List",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Watch List Item Name",
									Value = "${WatchName}"
								},
								new AlertNotificationProperty
								{
									Name = "Watch List Item Value",
									Value = "${WatchItem}"
								},
								new AlertNotificationProperty
								{
									Name = "Watch List Item Note",
									Value = "${Note}"
								}
							}),

						new AlertNotificationSettings(
							"UDT: Hostname",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Host Name",
									Value = "${Hostname}"
								}
							}),

						new AlertNotificationSettings(
							"UDT: MACAddress",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "Mac Address",
									Value = "${MACAddress}"
								}
							}),

						new AlertNotificationSettings(
							"UDT: Endpoint IP",
							new[]
							{
								new AlertNotificationProperty
								{
									Name = "IP Address",
									Value = "${IPAddress}"
								}
							})
					}
				},
				{
					"NTA",
					new List<AlertNotificationSettings>
					{
						new AlertNotificationSettings(
							"NTA: CBQoS Class Map",
							new[]
							{
								new AlertNotificationProperty
								{
									// A setting may hold any number of properties; when the type
									// matches, all five here are returned in the order listed.
									Name = "Node Caption",
									Value = "${NodeCaption}"
								},
								new AlertNotificationProperty
								{
									Name = "Stats Name",
									Value = "${StatsName}"
								},
								new AlertNotificationProperty
								{
									Name = "Policy Name",
									Value = "${PolicyName}"
								},
								new AlertNotificationProperty
								{
									Name = "Class Name",
									Value = "${ClassName}"
								},
								new AlertNotificationProperty
								{
									Name = "Bitrate",
									Value = "${Bitrate}"
								}
							}),
					}
				},
			};

		/// <summary>
		/// Returns Alert Notification Properties for netObject type
		/// collected over all owners; for each owner the custom properties
		/// are used when present, otherwise the default ones
		/// </summary>
		/// <param name="netObjectType">netObject Type</param>
		public IEnumerable<AlertNotificationProperty> GetAlertNotificationProperties(string netObjectType)
		{
			// The plugin folder is read only while the dictionary is still null. The test setters
			// that create the dictionary therefore also stop any disk loading.
			if (_customNotificationSettings == null)
			{
				LoadCustomProperties();
			}

			// Plugin owners come first, then built-in owners. Distinct compares names
			// case-sensitively, so an owner spelled identically in both sources is visited once.
			// An owner that exists only in a plugin file still contributes.
			var owners = _customNotificationSettings.Keys.Concat(_defaultNotificationSettings.Keys).Distinct();

			// Properties are collected across all owners; owners with nothing for the type add
			// nothing, so the result can be empty but is never null.
			var result = new List<AlertNotificationProperty>();

			foreach (var owner in owners)
			{
				// Per owner, plugin settings take precedence, and the defaults are consulted only
				// when the plugin lookup returns null. Example: a plugin with Owner Core and a
				// "Group" setting holding one property makes Core yield just that property instead
				// of the three built-in Group properties. Other owners are unaffected.
				var props = GetCustomNotificationProperties(owner, netObjectType)
					?? GetDefaultNotificationProperties(owner, netObjectType);

				// Null here means neither source has a setting for this owner and type, which is
				// the usual case for most owners.
				if(props != null)
				{
					result.AddRange(props);
				}
			}

			// Properties are concatenated owner by owner in iteration order; duplicates across
			// owners or settings are kept.
			return result;
		}

		/// <summary>
		/// Load notification properties from XML files
		/// </summary>
		private static void LoadCustomProperties()
		{
			// Assigned first, so that every later return path leaves a non-null, possibly empty
			// dictionary and the folder is never read again. This includes a missing folder and a
			// failed file listing.
			_customNotificationSettings = new Dictionary<string, List<AlertNotificationSettings>>();
			// The plugin folder is expected directly under the configured install path.
			var pluginsFolder = Path.Combine(OrionConfiguration.InstallPath, _alertingPluginsDir);

			// A missing folder is not treated as an error. Only a debug line is written, and every
			// owner falls back to the built-in settings.
			if (!Directory.Exists(pluginsFolder))
			{
				_log.DebugFormat("Directory for alerting plugins {0} was not found.", pluginsFolder);
				return;
			}

			// ProcessPlugin catches its own errors per file, so this guard covers the directory
			// listing, and one bad plugin does not stop the others from loading.
			try
			{
				// Files are handled one at a time; several files naming the same owner append to
				// the same owner list.
				foreach (var file in Directory.GetFiles(pluginsFolder, _pluginFilePattern, SearchOption.TopDirectoryOnly))
				{
					ProcessPlugin(file);
				}
			}
			catch (Exception ex)
			{
				// When the listing itself fails, no plugin has been processed yet, so the
				// dictionary stays empty and the defaults apply everywhere.
				_log.Error("Error getting alerting plugin files.", ex);
			}
		}

		/// <summary>
		/// Process loading of single .plugin file
		/// </summary>
		/// <param name="file">File path</param>
		private static void ProcessPlugin(string file)
		{
			// Any load or validation error is logged with the file path, and the rest of this file
			// is skipped. Entries already added from it stay in place.
			try
			{
				// The settings section must be a direct child of the file's root element. A file
				// without it is skipped without logging and adds no owner.
				var settingsNode = XElement.Load(file).Element("AlertNotificationSettings");
				if (settingsNode == null)
					return;

				// Owner is required; without it the file is rejected before any owner entry is
				// created.
				if (settingsNode.Element("Owner") == null)
					throw new XmlException("Missing <Owner> tag in <AlertNotificationSettings> section.");

				// Casting an XElement to string takes its text content as is, so whitespace inside
				// the tag becomes part of the owner key.
				var ownerName = (string)settingsNode.Element("Owner");

				List<AlertNotificationSettings> notificationSettings;
				// The owner list is registered before its settings are parsed. If a later tag is
				// missing, the owner stays registered with whatever settings were read so far,
				// possibly none. An owner with an empty list makes the plugin lookup return null,
				// so its built-in properties still apply.
				if (!_customNotificationSettings.TryGetValue(ownerName, out notificationSettings))
				{
					notificationSettings = new List<AlertNotificationSettings>();
					_customNotificationSettings[ownerName] = notificationSettings;
				}

				// Each setting is added only once complete. Settings before a failing one in the
				// same file are kept, while the failing one and all after it are dropped.
				foreach (var settingNode in settingsNode.Elements("AlertNotificationSetting"))
				{
					// NetObjectType is required for every setting; a missing tag aborts the
					// remaining settings of this file.
					if (settingNode.Element("NetObjectType") == null)
						throw new XmlException("Missing <NetObjectType> tag in <AlertNotificationSetting> section.");

					// A setting with no NotificationProperty children is still added. When its
					// type is requested, the plugin lookup returns an empty sequence rather than
					// null, which hides that owner's built-in properties for the type.
					var setting = new AlertNotificationSettings();
					setting.NetObjectType = (string)settingNode.Element("NetObjectType");

					foreach (var notifPropNode in settingNode.Elements("NotificationProperty"))
					{
						// Name and Value must exist as elements, but an empty tag passes this
						// check and yields an empty string.
						if (notifPropNode.Element("Name") == null)
							throw new XmlException("Missing <Name> tag in <NotificationProperty> section.");

						if (notifPropNode.Element("Value") == null)
							throw new XmlException("Missing <Value> tag in <NotificationProperty> section.");

						setting.AddProperty(new AlertNotificationProperty(
							(string)notifPropNode.Element("Name"),
							(string)notifPropNode.Element("Value")));
					}

					// Repeating a type within one owner, in this file or another, adds another
					// setting, and all of them are returned together for that type.
					notificationSettings.Add(setting);
				}
			}
			catch (Exception e)
			{
				_log.Error($"Error loading alerting plugin from {file}.", e);
			}
		}

		/// <summary>
		/// Try to get notification properties from custom settings
		/// </summary>
		/// <param name="netObjectType">netObject Type</param>
		private static IEnumerable<AlertNotificationProperty> GetCustomNotificationProperties(
			string owner, string netObjectType)
		{
			// Searches the plugin dictionary, whose owner keys are case-sensitive. Null means
			// there is no plugin setting for this owner and type.
			return GetNotificationProperties(owner, netObjectType, _customNotificationSettings);
		}

		/// <summary>
		/// Try to get notification properties from default settings
		/// </summary>
		/// <param name="netObjectType">netObject Type</param>
		private static IEnumerable<AlertNotificationProperty> GetDefaultNotificationProperties(
			string owner, string netObjectType)
		{
			// Searches the built-in dictionary, where owner names match regardless of case.
			return GetNotificationProperties(owner, netObjectType, _defaultNotificationSettings);
		}

		/// <summary>
		/// Try to get notification properties from settings
		/// </summary>
		/// <param name="netObjectType">netObject Type</param>
		/// <param name="settingsCollection">Settings dictionary</param>
		private static IEnumerable<AlertNotificationProperty> GetNotificationProperties(
			string owner, string netObjectType, Dictionary<string, List<AlertNotificationSettings>> settingsCollection)
		{
			// An unknown owner gives null rather than an empty sequence, so the caller's ?? can
			// fall through to the other source.
			if (!settingsCollection.TryGetValue(owner, out var notificationSettings))
			{
				return null;
			}

			// Lazy filter using ordinal, case-sensitive string equality. It is evaluated once by
			// Any and again when the result is enumerated.
			var specificSettings = notificationSettings.Where(s => s.NetObjectType == netObjectType);

			// No setting for the type also gives null. A matching setting with zero properties
			// does not, and yields an empty sequence instead.
			if (!specificSettings.Any())
			{
				return null;
			}

			// Flattens the properties of every matching setting in list order. The query is
			// deferred and reads the lists when enumerated, which AddRange in the caller does at
			// once.
			return specificSettings.SelectMany(s => s.NotificationProperties);
		}

		#region Testing Only Methods

		/// <summary>
		/// Replaces both static dictionaries, which affects every instance. Afterwards the custom
		/// dictionary is non-null, so plugin files are no longer read. The new default dictionary
		/// uses the default string comparer, so owner lookups there become case-sensitive.
		/// </summary>
		internal void ClearAllData()
		{
			_defaultNotificationSettings = new Dictionary<string, List<AlertNotificationSettings>>();
			_customNotificationSettings = new Dictionary<string, List<AlertNotificationSettings>>();
		}

		/// <summary>
		/// Replaces the built-in setting for this owner and type in the shared static default
		/// dictionary.
		/// </summary>
		internal void SetDefaultNotificationProperties(
			string owner, string netObjectType, IEnumerable<AlertNotificationProperty> properties)
		{
			SetNotificationProperties(owner, netObjectType, properties, _defaultNotificationSettings);
		}

		internal void SetCustomNotificationProperties(
			string owner, string netObjectType, IEnumerable<AlertNotificationProperty> properties)
		{
			// Creating the dictionary here marks plugins as loaded. A later
			// GetAlertNotificationProperties call then sees only what tests seeded and skips the
			// plugin folder.
			if (_customNotificationSettings == null)
			{
				_customNotificationSettings = new Dictionary<string, List<AlertNotificationSettings>>();
			}

			SetNotificationProperties(owner, netObjectType, properties, _customNotificationSettings);
		}

		internal void SetNotificationProperties(
			string owner, string netObjectType,
			IEnumerable<AlertNotificationProperty> properties, Dictionary<string, List<AlertNotificationSettings>> collection)
		{
			// The owner list is created on first use, so tests can add owners that the collection
			// does not yet contain.
			if (!collection.TryGetValue(owner, out var notificationSettings))
			{
				notificationSettings = new List<AlertNotificationSettings>();
				collection[owner] = notificationSettings;
			}

			// Only the first setting with this exact type is removed. When none exists,
			// FirstOrDefault gives null and Remove finds nothing to remove. Any further settings
			// of the same type remain and are still returned alongside the new one.
			notificationSettings.Remove(notificationSettings.FirstOrDefault(s => s.NetObjectType == netObjectType));
			// The replacement goes to the end of the owner's list, so its properties follow those
			// of any other settings of the same type.
			notificationSettings.Add(new AlertNotificationSettings(netObjectType, properties));
		}

		#endregion
	}
}
