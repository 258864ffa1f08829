/*
 * Declares the status codes for an SD package check, the numbered message identifiers and the
 * language choices. SD_STATUS and NAME give every member an explicit value, while LANG counts up
 * from TW=0, so CHN is 1 and ENG is 2.
 */
using System.Windows.Forms;//needed for MessageBox

namespace elvarix
{
	public enum SD_STATUS
	{
		Unknown				= 0,
		NoPackage			= 1,
        UpgradeMap  = 2,
		IncorrectModel		= 3,
		KeyExpired			= 4,
		NoNeedUpgrade		= 5,
		IncorrectDevice		= 6
	};

	/// <summary>
	/// The values are explicit, so reordering the members leaves their numbers unchanged.
	/// </summary>
	public enum NAME
	{
		CLOSE									= 0,
        AFTER_MANGO_PRESS_ME                    = 1,
		START_UPGRADE							= 2,
		SUCCESS									= 3,
		GET_CAR_INFO							= 4,
		UNKNOWN_MODEL							= 5,
		CONTACT_CS								= 6,
		NO_PINFO								= 7,
		REMOVE_SD_AND_CONTINUE					= 8,
        PREPARE_TO_INSTALL_MAP					= 9,
		START_TO_INSTALL_MAP_NL					= 10,
		BAD_SD									= 11,
        INSTALLING_MAP							= 12,
		BE_PATIENT								= 13,
		RESTART									= 14,
		NO_MAP_IN_SD							= 15,
		COPYING_MSG								= 16,
		KEY_EXPIRED								= 17,
		NO_PACKAGE								= 18,
		BAD_MODEL								= 19,
		REMOVE_SD_AND_GET_KEY					= 20,
		NO_NEED_UPDATE							= 21,
        RE_INSTALL					            = 22
	};

	enum LANG
	{
		TW=0,
		CHN,
		ENG
	}
}
