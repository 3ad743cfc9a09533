// Stand-in for Camera Filter Pack: camera effect components that are switched on and off.
public class CameraFilterPack_3D_Anomaly : UnityEngine.MonoBehaviour { }
public class CameraFilterPack_AAA_Blood_Plus : UnityEngine.MonoBehaviour { }
public class CameraFilterPack_Blur_Focus : UnityEngine.MonoBehaviour { }
public class CameraFilterPack_Distortion_Dream : UnityEngine.MonoBehaviour { }
public class CameraFilterPack_Film_Grain : UnityEngine.MonoBehaviour { }
public class CameraFilterPack_Real_VHS : UnityEngine.MonoBehaviour { }
