namespace elvarix
{
    // Lang is used for internationalization
    public sealed class Lang
    {
        static Lang m_langSingleton = null;

        public static Lang Instance()
        {
            if (m_langSingleton == null)
            {
                System.Threading.Mutex mt = new System.Threading.Mutex();
                mt.WaitOne();
                m_langSingleton = new Lang();
                mt.Close();
            }
            return m_langSingleton;
        }

        private LANG m_lang= LANG.ENG;
        public Lang()
        {
        }

        private string tr2Taiwan(NAME name)
        {
            string lang = "";
            switch (name)
            {
                case NAME.CLOSE:
                    lang = "結束";
                    break;
                case NAME.AFTER_MANGO_PRESS_ME:
                    lang = "從 Papaya4 回來後, 再按我";
                    break;
                case NAME.START_UPGRADE:
                    lang = "開始更新";
                    break;
                case NAME.SUCCESS:
                    lang = "完成";
                    break;
                case NAME.GET_CAR_INFO:
                    lang = "讀取車機資訊";
                    break;
                case NAME.CONTACT_CS:
                    lang = "請聯繫客戶服務單位";
                    break;
                case NAME.NO_PINFO:
                    lang = "無車機資訊檔案: pinfo.txt"; 
                    break;
                case NAME.REMOVE_SD_AND_CONTINUE:
                    lang = "(1)請取出 SD card \r\n(2)使用 Papaya4 繼續操作";
                    break;
                case NAME.PREPARE_TO_INSTALL_MAP:
                    lang = "準備更新地圖:";
                    break;
                case NAME.START_TO_INSTALL_MAP_NL:
                    lang = "開始更新地圖\r\n新地圖版號:";
                    break;
                case NAME.BAD_SD:
                    lang = "SD 內容與本機的 Device ID 不符!\r\n(可能原因: 裝錯車子)";
                    break;
                case NAME.INSTALLING_MAP:
                    lang = "更新中 ...";
                    break;
                case NAME.BE_PATIENT:
                    lang = "請耐心等候... 千萬不要關機 !";
                    break;
                case NAME.RESTART:
                    lang = "請取出 SD card\r\n重新開機";
                    break;
                case NAME.NO_MAP_IN_SD:
                    lang = "SD card 內, 尚未安裝新圖\r\n安裝正確的地圖至SD card後，再繼續操作";
                    break;
                case NAME.COPYING_MSG:
                    lang = "正在複製第 {0} 個檔案 / 共 {1} 個檔案\r\n{2}";
                    break;
                case NAME.UNKNOWN_MODEL:
                    lang = "Model 錯誤! \r\n Model: ";
                    break;
                case NAME.KEY_EXPIRED:
                    lang = "授權碼過期";
                    break;
                case NAME.NO_PACKAGE:
                    lang = "完成讀取車機資訊至SD card";
                    break;
                case NAME.NO_NEED_UPDATE:
                    lang = "地圖已是最新版本\r\n不需要再更新";
                    break;
                case NAME.BAD_MODEL:
                    lang = "(1)請取出 SD card \r\n(2)安裝正確的地圖至SD card後，再繼續操作";
                    break;
                case NAME.REMOVE_SD_AND_GET_KEY:
                    lang = "(1)請取出 SD card \r\n(2)回到電腦，使用 Papaya4 安裝新地圖\r\n(3)回來繼續操作";
                    break;
                case NAME.RE_INSTALL:
                    lang = "(1) 地圖已是最新版本，不需要再更新 \r\n(2) 如果確定要重複更新，請按 [開始更新]";
                    break;
                default:
                    lang = "no translation";
                    break;

            }
            return lang;
        }

        private string tr2China(NAME name)
        {
            string lang = "";
            switch (name)
            {
                case NAME.CLOSE:
                    lang = "结束";
                    break;
                case NAME.AFTER_MANGO_PRESS_ME:
                    lang = "从Mango回来后，再按我";
                    break;
                case NAME.START_UPGRADE:
                    lang = "开始更新";
                    break;
                case NAME.SUCCESS:
                    lang = "完成";
                    break;
                case NAME.GET_CAR_INFO:
                    lang = "读取车机资讯";
                    break;
                case NAME.CONTACT_CS:
                    lang = "请联系客户服务单位";
                    break;
                case NAME.NO_PINFO:
                    lang = "无车机资讯档案: pinfo.txt";
                    break;
                case NAME.REMOVE_SD_AND_CONTINUE:
                    lang = "(1)请取出SD卡\r\n(2)使用Papaya4继续操作";
                    break;
                case NAME.PREPARE_TO_INSTALL_MAP:
                    lang = "准备更新地图:";
                    break;
                case NAME.START_TO_INSTALL_MAP_NL:
                    lang = "开始更新地图\r\n新地图版号:";
                    break;
                case NAME.BAD_SD:
                    lang = "SD 内容与本机的设备 Device ID 不符!\r\n(可能原因: 装错车子)";
                    break;
                case NAME.INSTALLING_MAP:
                    lang = "更新中 ...";
                    break;
                case NAME.BE_PATIENT:
                    lang = "请耐心等候... 不要关机 !";
                    break;
                case NAME.RESTART:
                    lang = "请取出SD卡\r\n重新开机";
                    break;
                case NAME.NO_MAP_IN_SD:
                    lang = "(1)SD卡内，尚未安装新图\r\n(2)安装正确的地图至SD卡后，再继续操作";
                    break;
                case NAME.COPYING_MSG:
                    lang = "正在复制第 {0} 个档案/共 {1} 个档案\r\n{2}";
                    break;
                case NAME.UNKNOWN_MODEL:
                    lang = "Model 错误! \r\n Model: ";
                    break;
                case NAME.KEY_EXPIRED:
                    lang = "授权码过期";
                    break;
                case NAME.NO_PACKAGE:
                    lang = "完成读取车机资讯至SD card";
                    break;
                case NAME.NO_NEED_UPDATE:
                    lang = "地图已是最新版本\r\n不需要再更新";
                    break;
                case NAME.BAD_MODEL:
                    lang = "(1)请取出SD卡\r\n(2)安装正确的地图至SD卡后，再继续操作";
                    break;
                case NAME.REMOVE_SD_AND_GET_KEY:
                    lang = "(1)请取出SD卡\r\n(2)使用Papaya4取得新授权码后，再继续操作";
                    break;
                case NAME.RE_INSTALL:
                    lang = "(1) 地图已是最新版本，不需要再更新\r\n(2) 如果确定要重复更新，请按[开始更新]";
                    break;
                default:
                    lang = "no translation";
                    break;

            }
            return lang;
        }


        private string tr2English(NAME name)
        {
            string lang = "";
            switch (name)
            {
                case NAME.CLOSE:
                    lang = "Close";
                    break;
                case NAME.AFTER_MANGO_PRESS_ME:
                    lang = "After process from Papaya4, Then press me again";
                    break;
                case NAME.START_UPGRADE:
                    lang = "Update Map";
                    break;
                case NAME.SUCCESS:
                    lang = "Completed";
                    break;
                case NAME.GET_CAR_INFO:
                    lang = "Get car navi information";
                    break;
                case NAME.CONTACT_CS:
                    lang = "Please contact customer service";
                    break;
                case NAME.NO_PINFO:
                    lang = "No navi information: pinfo.txt";
                    break;
                case NAME.REMOVE_SD_AND_CONTINUE:
                    lang = "(1) Remove SD card \r\n(2) Then use Papaya4 for furture process";
                    break;
                case NAME.PREPARE_TO_INSTALL_MAP:
                    lang = "Preprae to install map: ";
                    break;
                case NAME.START_TO_INSTALL_MAP_NL:
                    lang = "Start to install new map\r\nNew map version: ";
                    break;
                case NAME.BAD_SD:
                    lang = "The content of SD card does not match with this car!\r\n(Possible reason: install to different car)";
                    break;
                case NAME.INSTALLING_MAP:
                    lang = "Map is updating ...";
                    break;
                case NAME.BE_PATIENT:
                    lang = "Please be patient... Don't power off !";
                    break;
                case NAME.RESTART:
                    lang = "Remove SD card\r\nThen restart it";
                    break;
                case NAME.NO_MAP_IN_SD:
                    lang = "There is no new map isntalled in the SD card yet.\r\nPlease copy correct map to the SD card then do it again";
                    break;
                case NAME.COPYING_MSG:
                    lang = "Copying {0}th file/Total files: {1} \r\n{2}";
                    break;
                case NAME.UNKNOWN_MODEL:
                    lang = "Model of map is incorrect ! \r\n Model: ";
                    break;
                case NAME.KEY_EXPIRED:
                    lang = "License is expired";
                    break;
                case NAME.NO_PACKAGE:
                    lang = "Copy device information to SD card completely";
                    break;
                case NAME.NO_NEED_UPDATE:
                    lang = "Map is the latest version \r\n No need to update";
                    break;
                case NAME.BAD_MODEL:
                    lang = "SD card is not installed correct map for updating\r\nPlease copy correct map to the SD card then do it again";
                    break;
                case NAME.REMOVE_SD_AND_GET_KEY:
                    lang = "(1) Remove SD card\r\n(2) Go back the computer to use Papaya4 to install map \r\n(3) Then come back to do it again";
                    break;
                case NAME.RE_INSTALL:
                    lang = "(1) The map of navigator is the latest version \r\n(2) If you want to update it again, please press [Update Map] button";
                    break;
                default:
                    lang = "no translation";
                    break;
            }
            return lang;
        }

        public string TR(NAME name)
        {
            string targetLang="";
            switch (m_lang)
            {
                case LANG.TW:
                    targetLang=tr2Taiwan(name);
                    break;
                case LANG.CHN:
                    targetLang = tr2China(name);
                    break;
                case LANG.ENG:
                    targetLang = tr2English(name);
                    break;
                default:
                    break;
            }
            return targetLang;
        }
    }
}
