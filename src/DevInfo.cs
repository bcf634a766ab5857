using TMPro;
using UnityEngine;

public class DevInfo : MonoBehaviour
{

    public TextMeshProUGUI textDev;
    public TextMeshProUGUI textDevAngle;
    public PlayerManager playerM;
    public GameObject holder;
    // Start is called before the first frame update
    void Start()
    {
        // Hides the dev panel at start; the text fields stay assigned.
        holder.SetActive(false);
    }
}
