/*
 * Holds one camera or recorder's identity, network endpoints, credentials, detection flags and
 * stream settings as a mutable record. The constants are grouped by the field they belong to, and
 * the properties pass values through without any checks. initialize() and initializeBS() reset an
 * instance to a fixed baseline; they differ in camera type and stream format, and only
 * initializeBS() also sets aspect ratio and resolution.
 */
namespace CydeRio.Utilities
{
    public class CameraInfo
    {
        /// <summary>
        /// Codes for guid_type. The values are not contiguous (0, 1, then 10), so compare against
        /// the constants rather than assuming a range.
        /// </summary>
        public const int GUID_TYPE_ASM = 0;
        public const int GUID_TYPE_ASC = 1;
        public const int GUID_TYPE_GENETEC = 10;

        /// <summary>
        /// Codes for device_type. Groups reuse values: DEVICE_RECORDER_NX and the last GUID type
        /// code are both 10. Only compare a field with the constants of its own group.
        /// </summary>
        public const int DEVICE_CAMERA = 7;
        public const int DEVICE_N3R = 8;
        public const int DEVICE_RECORDER_OT = 9;
        public const int DEVICE_RECORDER_NX = 10;

        /// <summary>
        /// Codes for camera_type. initialize() selects TYPE_STREAM, and initializeBS() selects the
        /// last code in this group.
        /// </summary>
        public const int TYPE_STREAM        = 0;        // Stream Camera
        public const int TYPE_UNIS1_CAMERA  = 1;        // REAR CAMRERA
        public const int TYPE_UNIS2_CAMERA  = 2;        // UNIS Camera
        public const int TYPE_XARINA_CAMERA = 3;        // XARINA

        /// <summary>
        /// Codes for stream_format; the values 0, 3 and 6 are not consecutive. STREAM_NON (-1) is
        /// the format that initializeBS() assigns.
        /// </summary>
        public const int STREAM_NON       = -1;
        public const int STREAM_JPEG      = 0;
        public const int STREAM_H264      = 3;
        public const int STREAM_H265      = 6;

        /// <summary>
        /// Ports are held as strings, so the default is the text "80" and not an int. initialize()
        /// and initializeBS() apply it to the main endpoint and to both thumbnail endpoints.
        /// </summary>
        public const string PORT_DEFAULT = "80";
        /// <summary>
        /// Face-detect, sensitivity and activation values are strings, so comparisons must use
        /// these exact texts. For example, high sensitivity is "15", not the number 15.
        /// </summary>
        public const string FACE_DETECT_OFF = "0";
        public const string FACE_DETECT_ON = "1";
        public const string FACE_DETECT_ON2 = "2"; // Dual Zoom PTZ
        public const string SENSE_LOW = "0";
        public const string SENSE_MIDDLE = "8";
        public const string SENSE_HIGH = "15";

        public const string BS_ACITIVATE = "1";
        public const string BS_NON_ACTIVATE = "0";


        /// <summary>
        /// Codes for stream_aspect_ratio. 4:3 is 0, which is also the value an int field holds
        /// before anything assigns it.
        /// </summary>
        public const int ASPECT_RATIO_4_3   = 0;
        public const int ASPECT_RATIO_16_9  = 1;

        /// <summary>
        /// These store the pixel figure itself (320 up to 3840), not an index. For example,
        /// stream_resolution = RESOLUTION_1920 stores 1920.
        /// </summary>
        public const int RESOLUTION_320     = 320;
        public const int RESOLUTION_640     = 640;
        public const int RESOLUTION_1280    = 1280;
        public const int RESOLUTION_1920    = 1920;
        public const int RESOLUTION_3840    = 3840;     // 4K

        /// <summary>
        /// Both initialize methods set this to -1.
        /// </summary>
        long _camera_id;
        int _device_type;
        int _camera_type;
        string _ip_address;
        string _port;
        string _user;
        string _password;
        string _mac_address;
        string _guid;
        int _guid_type;
        string _face_detect;
        string _sensitivity;
        string _bs_activate;
        string _thumb_ip;
        string _thumb_port;
        string _thumb_ip2;
        string _thumb_port2;
        string _install_id;
        /// <summary>
        /// Both initialize methods set this to 1.
        /// </summary>
        int _ch_number;     
        int _stream_format;
        int _stream_aspect_ratio;
        int _stream_resolution;

        // Getter and setter for each properties
        public long camera_id
        {
            set { _camera_id = value; }
            get { return _camera_id; }
        }

        public int device_type
        {
            set { _device_type = value; }
            get { return _device_type; }
        }

        public int camera_type
        {
            set { _camera_type = value; }
            get { return _camera_type; }
        }

        public string ip_address
        {
            set { _ip_address = value; }
            get { return _ip_address; }
        }

        public string port
        {
            set { _port = value; }
            get { return _port; }
        }

        public string user
        {
            set { _user = value; }
            get { return _user; }
        }

        public string password
        {
            set { _password = value; }
            get { return _password; }
        }

        public string mac_Address
        {
            set { _mac_address = value; }
            get { return _mac_address; }
        }

        public string guid
        {
            set { _guid = value; }
            get { return _guid; }
        }

        public int guid_type
        {
            set { _guid_type = value; }
            get { return _guid_type; }
        }

        public string face_detect
        {
            set { _face_detect = value; }
            get { return _face_detect; }
        }

        public string thumb_ip
        {
            set { _thumb_ip = value; }
            get { return _thumb_ip; }
        }

        public string sensitivity
        {
            set { _sensitivity = value; }
            get { return _sensitivity; }
        }

        public string bs_activate
        {
            set { _bs_activate = value; }
            get { return _bs_activate; }
        }
        public string thumb_port
        {
            set { _thumb_port = value; }
            get { return _thumb_port; }
        }

        public string thumb_ip2
        {
            set { _thumb_ip2 = value; }
            get { return _thumb_ip2; }
        }

        public string thumb_port2
        {
            set { _thumb_port2 = value; }
            get { return _thumb_port2; }
        }

        public string install_id
        {
            set { _install_id = value; }
            get { return _install_id; }
        }

        public int ch_number
        {
            set { _ch_number = value; }
            get { return _ch_number; }
        }        
        
        public int stream_format
        {
            set { _stream_format = value; }
            get { return _stream_format; }
        }

        public int stream_aspect_ratio
        {
            set { _stream_aspect_ratio = value; }
            get { return _stream_aspect_ratio; }
        }

        public int stream_resolution
        {
            set { _stream_resolution = value; }
            get { return _stream_resolution; }
        }

        /// <summary>
        /// Resets to the stream-camera baseline: id -1, empty address, credentials, MAC, GUID and
        /// install id, all ports "80", face detection off, low sensitivity, not activated, channel
        /// 1 and H.264. _stream_aspect_ratio and _stream_resolution are not assigned here, so they
        /// keep their earlier values; on a new object both are 0.
        /// </summary>
        public void initialize()
        {
            _camera_id      = -1;
            _device_type    = DEVICE_CAMERA;
            _camera_type    = TYPE_STREAM;
            _ip_address     = "";
            _port           = PORT_DEFAULT;
            _user           = "";
            _password       = "";
            _mac_address    = "";
            _guid           = "";
            _guid_type      = GUID_TYPE_ASM;
            _face_detect    = FACE_DETECT_OFF;
            _sensitivity    = SENSE_LOW;
            _bs_activate    = BS_NON_ACTIVATE;
            _thumb_ip       = "";
            _thumb_port     = PORT_DEFAULT;
            _thumb_ip2      = "";
            _thumb_port2    = PORT_DEFAULT;
            _install_id     = "";
            _ch_number      = 1;
            _stream_format  = STREAM_H264;
        }

        /// <summary>
        /// Sets the same baseline as initialize() except for three things: the camera type is the
        /// last camera_type code, the stream format is STREAM_NON, and it also assigns 4:3 aspect
        /// ratio and 640 resolution.
        /// </summary>
        public void initializeBS()
        {
            _camera_id = -1;
            _device_type = DEVICE_CAMERA;
            _camera_type = TYPE_XARINA_CAMERA;
            _ip_address = "";
            _port = PORT_DEFAULT;
            _user = "";
            _password = "";
            _mac_address = "";
            _guid = "";
            _guid_type = GUID_TYPE_ASM;
            _face_detect = FACE_DETECT_OFF;
            _sensitivity = SENSE_LOW;
            _bs_activate = BS_NON_ACTIVATE;
            _thumb_ip = "";
            _thumb_port = PORT_DEFAULT;
            _thumb_ip2 = "";
            _thumb_port2 = PORT_DEFAULT;
            _install_id = "";
            _ch_number = 1;
            _stream_format = STREAM_NON;    // BS Camera NonSupported for MJPEG or H.264
            _stream_aspect_ratio = ASPECT_RATIO_4_3;
            _stream_resolution = RESOLUTION_640;
        }
    }
}
