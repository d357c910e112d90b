/*
 * Drives one AI bike's race bookkeeping. Each frame it turns the bike's x distance from its start
 * point into a progress value, moves a cloned marker along the progress bar to match, and freezes
 * the Rigidbody2D while the CarController2D is paused. After a crash, SetRespawnPosition or
 * ResetAI schedules ReSpawnAI two seconds later. ReSpawnAI rebuilds the ragdoll child and puts the
 * bike back into the Running state. SetColor must run before Start, because Start reads the stored
 * bike number to tint the marker.
 */
using UnityEngine;

public class AIController : MonoBehaviour {

    public Color32[] bikeColors;    
    public GameObject bikeBody;

    private CarController2D bikeRef;
    private Vector3 reSpawnPosition;    

    private GameObject _AIRefSlider; 
    public GameObject refSlider;
    private GameObject _playerRefSlider;
    private float _totalDistance;
    private Vector3 _gameStartPoint;
    public float progress;
    /// <summary>
    /// Local x of the marker at progress 1; Update scales it by progress, so progress 0.25 puts the
    /// marker at x 204.
    /// </summary>
    private float _maxPosition = 816f;
    private int _bikeNum; 

	// Use this for initialization
	void Start () {
        InitializeAIRefSlider();
        bikeRef = gameObject.GetComponent<CarController2D>();        
	}
	
	// Update is called once per frame
	void Update () {
        if (_AIRefSlider != null)
        {
            // While the race length is still zero, progress is not computed and the total is
            // fetched again from GamePlayScript on each frame.
            if(_totalDistance > 0)
            {
                // Once progress reaches 1 it stays 1. Example: start x 10, current x 60 and total
                // 200 give (60 - 10) / 200 = 0.25.
                progress = (progress < 1) ? ((transform.position - _gameStartPoint).x / _totalDistance) : 1;
            }
            else if(GamePlayScript.pInstance != null)
            {
                _totalDistance = GamePlayScript.pInstance.totalDistance;
            }                   
            _AIRefSlider.transform.localPosition = new Vector3(_maxPosition * progress, 0, -1);
        }

        if(bikeRef != null)
        {
            // Zeroing velocity and going kinematic holds the bike still while paused; any other
            // state hands it back to physics.
            if(bikeRef.playerState == CarController2D.PlayerStates.Pause)
            {
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            }
            else
            {
                gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
	}

    public void ResetAI()
    {
        // Reuses the last position stored by SetRespawnPosition, which is Vector3.zero if that was
        // never called.
        Invoke("ReSpawnAI", 2f);
    }

    void ReSpawnAI()
    {
        gameObject.transform.position = reSpawnPosition;
        gameObject.transform.rotation = Quaternion.identity;

        Destroy(transform.FindChild("2D ragdoll side view_DragAI").gameObject);
        transform.FindChild("2D ragdoll side view").gameObject.SetActive(true);

        // A fresh ragdoll is loaded, parented, left inactive and then set as CharacterDragable on
        // both the body trigger and the controller, so neither keeps the destroyed instance.
        Object _ragdollPrefab = Resources.Load("2D ragdoll side view_DragAI");

        GameObject _NewPlayerBody = Instantiate(_ragdollPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        _NewPlayerBody.transform.parent = gameObject.transform;
        _NewPlayerBody.name = "2D ragdoll side view_DragAI";
        _NewPlayerBody.transform.localPosition = new Vector3(3.815239f, 1.155235f, 0);
        _NewPlayerBody.transform.rotation = Quaternion.Euler(0, 0, 0);
        _NewPlayerBody.SetActive(false);

        Transform bodyTrigger = transform.FindChild("bodyTrigger");
        if (bodyTrigger != null)
        {
            bodyTrigger.GetComponent<BodyTrigger_>().CharacterDragable = _NewPlayerBody;
        }
        gameObject.GetComponent<CarController2D>().CharacterDragable = _NewPlayerBody;

        CarController2D _bikeControl = gameObject.GetComponent<CarController2D>();
        _bikeControl.Enabled = true;
        _bikeControl.playerState = CarController2D.PlayerStates.Running;
        _bikeControl.IsBreak = false;
    }

    public void SetRespawnPosition()
    {
        reSpawnPosition = transform.position + new Vector3(0, 1, 0);
        bool overlapsGround = false;
        // Rises one unit at a time until the square of half-width 2.26 around the point no longer
        // hits a collider whose parent is tagged Ground. Example: ground at +1 and +2 but not +3
        // gives a point 3 units above the bike. Only the single collider OverlapArea returns is
        // tested.
        do
        {
            overlapsGround = false;
            Collider2D _collider = Physics2D.OverlapArea(new Vector2(reSpawnPosition.x - 2.26f, reSpawnPosition.y - 2.26f), new Vector2(reSpawnPosition.x + 2.26f, reSpawnPosition.y + 2.26f));
            if(_collider != null && _collider.transform.parent != null && _collider.transform.parent.CompareTag("Ground"))
            {
                overlapsGround = true;
                reSpawnPosition += new Vector3(0, 1, 0);
            }
        } while(overlapsGround);
        Invoke("ReSpawnAI", 2f);
    }

    private void InitializeAIRefSlider()
    {
        if(GamePlayScript.pInstance != null)
        {
            _totalDistance = GamePlayScript.pInstance.totalDistance;
        }

        _gameStartPoint = gameObject.transform.position;

        _playerRefSlider = GameObject.FindGameObjectWithTag("PlayerRefSlider");
        if (refSlider != null && _playerRefSlider != null)
        {
            _AIRefSlider = Instantiate(refSlider, Vector3.zero, Quaternion.identity) as GameObject;
            _AIRefSlider.transform.SetParent(_playerRefSlider.transform.parent);
            _AIRefSlider.transform.localScale = new Vector3(1, 1, 1);
            _AIRefSlider.transform.localPosition = new Vector3(0, 0, -1);
            // bikeColors is indexed from bike number 1, so _bikeNum must already have been set by
            // SetColor.
            _AIRefSlider.GetComponentInChildren<UISprite>().color = bikeColors[_bikeNum - 1];
        }
    }

    public void SetColor(int bikeNum)
    {
        _bikeNum = bikeNum; 
        bikeBody.GetComponent<SpriteRenderer>().color = bikeColors[bikeNum - 1];
    }
}
