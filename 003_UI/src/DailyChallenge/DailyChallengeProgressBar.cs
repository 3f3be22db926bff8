/*
 * Shows the current level's race as a bar. Each player gets a marker placed by birds rescued
 * relative to the leader, and the bar fills by the birds rescued in this play. Markers are built
 * once on Start. After that, each reactions-finished event recomputes positions, animates moved
 * markers and relabels ranks when the service flags progress, then animates the fill. The marker
 * map is keyed by player object, so the position list must keep returning the same player
 * instances it returned on Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Event;
using System.Collections.Generic;
using System.Collections;

namespace DailyChallenge
{
    public class DailyChallengeProgressBar : MonoBehaviour
    {
        const float ANIMATION_TIME = 0.5f;
        

        [SerializeField] Image progressBar;
        [SerializeField] ParticleSystem passPlayerEffect;
        [SerializeField] GameObject userMakerPrefab;
        [SerializeField] GameObject otherPlayerMarkerPrefab;
        [SerializeField] RectTransform otherPlayersMarkersContainer;
        [SerializeField] RectTransform userMarkerContainer;

        Dictionary<DailyChallengeUser, DailyChallengePlayerMarker> markers;
        /// <summary>
        /// Bar width in local units, read once on Start; marker x positions are scaled to it.
        /// </summary>
        float width;

        // Start is called before the first frame update
        private void Start()
        {
            markers = new Dictionary<DailyChallengeUser, DailyChallengePlayerMarker>();
            width = (progressBar.transform as RectTransform).rect.width;
            SetupPlayersMarkers();
            GlobalState.EventService.AddEventHandler<ReactionsFinishedEvent>(UpdatePositions);
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<ReactionsFinishedEvent>(UpdatePositions);
        }

        private void SetupPlayersMarkers()
        {
            var service = GlobalState.DailyChallengeService;
            DailyChallengePlayerMarker marker;
            var players = service.CurrentLevelPositions();
            int count = players.Count;
            int topBirdsRescued = service.CurrentLevelTopBirdsRescued();
            for (int i = 0; i < count; i++)
            {
                var player = players[i];
                float pos;
                int birdsRescued = service.CurrentLevelTotalBirdsRescued(player);
                if (topBirdsRescued == 0)
                {
                    pos = 0;
                }
                else
                {
                    // Marker x is the player's share of the leader's count. For example, 30 birds
                    // against a top of 120 on a 400-wide bar gives 30 * 400 / 120 = 100. A top of
                    // zero puts everyone at the start and avoids dividing by zero.
                    pos = birdsRescued * width / topBirdsRescued;
                }
                GameObject markerObject;
                // Only the local user's marker gets a portrait, and it goes into its own
                // container, apart from the other markers.
                if (player == service.User)
                {
                    markerObject = GameObject.Instantiate(userMakerPrefab, userMarkerContainer, false);
                    markerObject.GetComponent<DailyChallengePlayerMarker>().SetPortrait(service.GetPortrait(player));
                }
                else
                {
                    markerObject = GameObject.Instantiate(otherPlayerMarkerPrefab, otherPlayersMarkersContainer, false);
                }

                marker = markerObject.GetComponent<DailyChallengePlayerMarker>();
                marker.SetPosition(pos);
                marker.SetPositionLabel((i+1).ToString());
                marker.BirdsRescued = birdsRescued;
                
                markers.Add(player, marker);
            }
        }

        private void UpdatePositions()
        {
            var service = GlobalState.DailyChallengeService;
            int topBirdsRescued = service.CurrentLevelTopBirdsRescued();
            // Markers are touched only when the service reports new progress. The flag is cleared
            // afterwards, so later events skip this work until progress changes again.
            if (service.ProgressUpdated)
            {
                var players = service.CurrentLevelPositions();

                int count = players.Count;
                for (int i = 0; i < count; i++)
                {
                    var player = players[i];

                    DailyChallengePlayerMarker marker = markers[player];
                    float pos;
                    if (topBirdsRescued == 0)
                    {
                        pos = 0;
                    }
                    else
                    {
                        int birdsRescued = service.CurrentLevelTotalBirdsRescued(player);
                        pos = birdsRescued * width / topBirdsRescued;
                    }

                    // Only markers whose target differs get an animation, which starts from their
                    // current x.
                    if (marker.GetPosition() != pos)
                    {
                        StartCoroutine(MoveMarker(marker, marker.GetPosition(), pos));
                    }

                    marker.SetPositionLabel((i + 1).ToString());
                }
                service.ProgressUpdated = false;
            }

            // The fill is this play's share of the leader's count, e.g. 45 of 90 gives 0.5. With a
            // leader count of zero, the fill is left as it is.
            if(topBirdsRescued != 0)
            {
                StartCoroutine(FillBar((float) service.BirdsRescuedThisPlay / (float) topBirdsRescued));
            }            
        }

        IEnumerator MoveMarker (DailyChallengePlayerMarker marker, float from, float to)
        {
            float time = 0;
            // Steps through ANIMATION_TIME seconds of frame time. On the last step, elapsed passes
            // 1 and Mathf.Lerp clamps it, so the marker ends exactly at the target.
            while (time <= ANIMATION_TIME) {
                time += Time.deltaTime;
                float elapsed = time / ANIMATION_TIME;
                float currentPosition = Mathf.Lerp (from, to, elapsed);
                marker.SetPosition(currentPosition);
                yield return null;
            }
        }

        IEnumerator FillBar(float toPcnt)
        {
            float time = 0;
            float fromPcnt = progressBar.fillAmount;
            // An unchanged fill starts no animation; otherwise the timing and clamping are the
            // same as in MoveMarker, starting from the bar's current fill.
            if(fromPcnt != toPcnt)
            {
                while (time <= ANIMATION_TIME)
                {
                    time += Time.deltaTime;
                    float elapsed = time / ANIMATION_TIME;
                    float currentPosition = Mathf.Lerp(fromPcnt, toPcnt, elapsed);
                    progressBar.fillAmount = currentPosition;
                    yield return null;
                }
            } 
        }
    }
}
