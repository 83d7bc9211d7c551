/*
 * Animates a laser-sight line along this object's forward axis. Each frame, Update raycasts up to
 * 15 units against bullet-blocking layers and scrolls and pulses the line's material. On a hit, it
 * stretches the line to the hit distance and places the pointer there; on a miss, it draws a fixed
 * 200-unit line and hides the pointer. A coroutine slowly drifts the scroll factor and the minimum
 * width so the beam flickers.
 */
using UnityEngine;
using System.Collections;

public class LazerScope : MonoBehaviour
{
    public GameObject pointer;
    private LineRenderer lRenderer;
	
	private Transform _transform;
    private RaycastHit hitInfo = new RaycastHit();

    public float scrollSpeed = 0.5f;
    public float pulseSpeed = 1.5f;
    public float noiseSize = 1f;
    public float maxWidth = 0.5f;
    public float minWidth = 0.2f;

    private float aniDir = 1.0f;

	void Awake () {
		_transform = transform;
	}

    void Start()
    {
        lRenderer = GetComponent<LineRenderer>();
        StartCoroutine("ChoseNewAnimationTargetCoroutine");
    }

    IEnumerator ChoseNewAnimationTargetCoroutine()
    {
        while (true)
        {
            // Each step keeps 90% of the old factor and blends in 10% of a random value in [0.5,
            // 1.5], so the factor stays in that range.
            aniDir = (aniDir * 0.9f) + (UnityEngine.Random.Range(0.5f, 1.5f) * 0.1f);
            yield return null;

            minWidth = (minWidth * 0.8f) + (UnityEngine.Random.Range(0.1f, 1.0f) * 0.2f);

            // 1 + value*2 - 1 reduces to a wait of 0 to 2 seconds.
            yield return new WaitForSeconds(1f + UnityEngine.Random.value * 2f - 1f);
        }
    }

    void Update()
    {
		Physics.Raycast(_transform.position, _transform.forward, out hitInfo, 15.0f, vp_Layer.Mask.BulletBlockers);
		
        Vector2 currentOffset = renderer.material.mainTextureOffset;
        currentOffset.x += Time.deltaTime * aniDir * scrollSpeed;
        renderer.material.mainTextureOffset = currentOffset;

        renderer.material.SetTextureOffset("_NoiseTex", new Vector2((-Time.time * aniDir * scrollSpeed), 0));
		
        float pulse = Mathf.PingPong(Time.time * pulseSpeed, 1);

        // Example: minWidth 0.2 and maxWidth 0.5 give widths from 0.1 up to 0.5.
        pulse = Mathf.Max(minWidth, pulse) * maxWidth;

        lRenderer.SetWidth(pulse, pulse);

        // Cast ray from the end of the gun forward to find the end point
        if (hitInfo.transform)
            FindTheEndPoint(hitInfo);
        else
        {
            EndPointNotFounded();
        }
    }

    void EndPointNotFounded()
    {
        if (pointer)
            pointer.renderer.enabled = false;

        var lineLength = 200;
        lRenderer.SetPosition(1, lineLength * Vector3.forward);

        // Set the texture scale so that it tiles with the different sizes
        Vector2 scaleValue = renderer.material.mainTextureScale;

        // The texture tiles 0.1 times per unit, so the 200-unit line gets 20 tiles.
        scaleValue.x = 0.1f * lineLength;
        renderer.material.mainTextureScale = scaleValue;

        renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * lineLength * noiseSize, noiseSize));

        return;
    }

    void FindTheEndPoint(RaycastHit hitInfo)
    {
        // Set the line lenght based on raycast distance
        lRenderer.SetPosition(1, hitInfo.distance * Vector3.forward);

        // Set the texture scale so that it tiles with the different sizes
        Vector2 scaleValue = renderer.material.mainTextureScale;

        scaleValue.x = 0.1f * hitInfo.distance;
        renderer.material.mainTextureScale = scaleValue;

        renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * hitInfo.distance * noiseSize, noiseSize));

        if (pointer)
        {
            pointer.renderer.enabled = true;
            // Moves the pointer 1% of the way back toward the laser origin; for a hit 10 units
            // away, it sits 0.1 units off the surface.
            pointer.transform.position = hitInfo.point + (transform.position - hitInfo.point) * 0.01f;
            pointer.transform.rotation = Quaternion.LookRotation(hitInfo.normal, transform.up);

            var angle = pointer.transform.eulerAngles;

            angle.x = 90.0f;

            pointer.transform.eulerAngles = angle;
        }
    }
}
