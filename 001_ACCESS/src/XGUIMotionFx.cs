/*
 * Plays appearance and fade effects on groups of XGUI containers. On enable, every observed
 * container is hidden. After the end of the frame, StartFX starts each ByStart entry, and PlayFx
 * does the same for ByUnityMessage entries, both with a staggered wave delay. StartExecution shows
 * the containers and runs Appierance or Alpha. Each effect saves its containers' rects or colours
 * in a dictionary keyed by the entry, animates them along the curve, then restores the saved
 * values and drops the key. OnDisable restores whatever is still saved.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class XGUIMotionFx : MonoBehaviour
{
    public enum WorkBy { ByStart, ByUnityMessage }
    public enum WorkAs { Appearance, Alpha, Motion, Rotation }

    /// <summary>
    /// Settings for one group of containers; its timeWaveFactor is worked out at play time from the
    /// component's factor and the entry's order.
    /// </summary>
    [System.Serializable] public class TargetContainerSettings
    {
        public string name;
        public AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public List<XGUIContainer> containers;
        public WorkBy workBy;
        public float waitBeforeAction;
        internal float timeWaveFactor;
        public WorkAs workAs;
        public float curveTimeMultiplier;
        public int customTimeWaveOrder;
    }
    public List<TargetContainerSettings> observed;

    /// <summary>
    /// Spacing in seconds between the start delays of successive entries; zero turns the wave off.
    /// </summary>
    public float timeWaveFactor;
    /// <summary>
    /// Set true when an effect starts, and false when any effect finishes or the component is
    /// disabled.
    /// </summary>
    public bool fxInProgress;

    void OnEnable()
    {
        foreach (var target in observed)
        {
            foreach (XGUIContainer container in target.containers)
            {
                if (container)
                {
                    // The containers stay hidden until StartExecution shows them, so they are not
                    // seen before their effect begins.
                    container.gameObject.SetActive(false);
                }
            }
        }

        StartCoroutine("StartFX");
    }

    /// <summary>
    /// Clearing the data maps after restoring is needed because an effect coroutine reuses the
    /// values saved for its target, which would be stale on the next enable.
    /// </summary>
    void OnDisable()
    {
        fxInProgress = false;

        //Возврат данных которые были изменены
        foreach (var saved in AppieranceData)
        {
            TargetContainerSettings target = saved.Key;
            if (target != null)
            {
                for (int i = 0; i < target.containers.Count; i++)
                {
                    XGUIContainer observeTarget = target.containers[i];
                    if (observeTarget != null)
                    {
                        // The saved list holds one entry per container index, null ones included.
                        observeTarget.containerSettings.position.SetRect(saved.Value[i]);
                    }
                }
            }
        }
        AppieranceData.Clear();

        foreach (var saved in AlphaData)
        {
            TargetContainerSettings target = saved.Key;
            if (target != null)
            {
                for (int i = 0; i < target.containers.Count; i++)
                {
                    XGUIContainer observeTarget = target.containers[i];
                    if (observeTarget != null)
                    {
                        observeTarget.guiColor = saved.Value[i];
                    }
                }
            }
        }
        AlphaData.Clear();

        // Disabling only the component leaves its coroutines running, so they are stopped here.
        StopAllCoroutines();

    }

    IEnumerator StartFX()
    {
        yield return new WaitForEndOfFrame();
        int count = observed.Count;
        int order = 0;
        for (int i = 0; i < count; i++)
        {
            TargetContainerSettings cnts = observed[i];

            if (cnts.curve == null)
            {
                cnts.curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            }

            if (cnts != null)
            {
                if (cnts.workBy == WorkBy.ByStart)
                {
                    if (Mathf.Abs(timeWaveFactor) > 0)
                    {
                        // Each ByStart entry takes the next slot: with a factor of 0.25 the delays
                        // are 0, 0.25, 0.5 and so on.
                        cnts.timeWaveFactor = Mathf.Abs(timeWaveFactor) * order;
                        if (Mathf.Abs(cnts.customTimeWaveOrder) > 0)
                        {
                            // A custom order sets the entry's slot: with factor 0.2 and
                            // customTimeWaveOrder 3 the delay is 0.2 * 2 = 0.4.
                            cnts.timeWaveFactor = Mathf.Abs(timeWaveFactor) * Mathf.Abs(cnts.customTimeWaveOrder - 1);
                        }
                        order++;
                    }
                    StartExecution(cnts);
                }
            }
        }
    }

    void StartExecution(TargetContainerSettings cnts)
    {
        // Every observed entry's containers are shown, not only those of the entry being started.
        foreach (var target in observed)
        {
            foreach (XGUIContainer container in target.containers)
            {
                if (container)
                {
                    container.gameObject.SetActive(true);
                }
            }
        }
        fxInProgress = true;

        switch (cnts.workAs)
        {
            case WorkAs.Appearance: { StartCoroutine("Appierance", cnts); break; }
            case WorkAs.Alpha: { StartCoroutine("Alpha", cnts); break; }
            // Motion and Rotation start no effect.
            case WorkAs.Motion: { break; }
            case WorkAs.Rotation: { break; }
        }
    }

    public void PlayFx()
    {
        int order = 0;
        // i only bounds the loop while v walks the list from the start, so entries are visited in
        // list order.
        for (int i = observed.Count, v = 0; i-- > 0; v++)
        {
            TargetContainerSettings cnts = observed[v];
            if (cnts != null && cnts.workBy == WorkBy.ByUnityMessage)
            {
                if (Mathf.Abs(timeWaveFactor) > 0)
                {
                    cnts.timeWaveFactor = Mathf.Abs(timeWaveFactor) * order;
                    if (Mathf.Abs(cnts.customTimeWaveOrder) > 0)
                    {
                        cnts.timeWaveFactor = Mathf.Abs(timeWaveFactor) * Mathf.Abs(cnts.customTimeWaveOrder - 1);
                    }
                    order++;
                }
                StartExecution(cnts);
            }
        }
    }

    Dictionary<TargetContainerSettings, List<Rect>> AppieranceData = new Dictionary<TargetContainerSettings, List<Rect>>();
    IEnumerator Appierance(TargetContainerSettings target)
    {
        if (target == null)
        {
            yield break;
        }

        if (target.waitBeforeAction > 0)
        {
            yield return new WaitForSeconds(target.waitBeforeAction);
        }
        // Any nonzero multiplier is used as is; exactly zero falls back to 1.
        float multiplier = target.curveTimeMultiplier > 0 || target.curveTimeMultiplier < 0 ? target.curveTimeMultiplier : 1;

        // The duration is the last key's time times the multiplier, counted after
        // waitBeforeAction. A curve ending at 1 with multiplier 2 runs 2 seconds, and currentTime
        // advances at half speed so the curve's end is reached then.
        float timeLenght = target.curve.keys[target.curve.length - 1].time * multiplier;
        float endTime = Time.realtimeSinceStartup + timeLenght;

        int count = target.containers.Count;

        List<Rect> targetSettings = new List<Rect>();
        for (int i = 0; i < count; i++)
        {
            XGUIContainer cnt = target.containers[i];
            // An entry for a null container too, so the list is indexed like the containers.
            targetSettings.Add(cnt != null ? cnt.containerSettings.position.GetRect() : new Rect());
        }

        // While an earlier effect on this entry runs, the sizes it saved stay the ones to reach.
        if (!AppieranceData.ContainsKey(target))
        {
            AppieranceData.Add(target, targetSettings);
        }
        targetSettings = AppieranceData[target];

        float currentTime = 0;

        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;

            currentTime += Time.deltaTime / multiplier;
            for (int i = 0; i < count; i++)
            {
                XGUIContainer cnt = target.containers[i];
                if (cnt != null)
                {
                    float delta = target.curve.Evaluate(currentTime);

                    // The size is the saved size times the curve value. The x and y then come from
                    // CalculateXGUILayouts, given the current rect, the layout anchor and the
                    // scaled saved rect.
                    cnt.containerSettings.position.width.value = targetSettings[i].width * delta;
                    cnt.containerSettings.position.height.value = targetSettings[i].height * delta;

                    Rect r = cnt.containerSettings.position.GetRect();
                    Rect rRect = targetSettings[i];
                    rRect.width *= delta; rRect.height *= delta;

                    r = XGUI.Helpers.Extentions.CalculateXGUILayouts(r, cnt.containerSettings.layoutAnchor, rRect);

                    cnt.containerSettings.position.x.value = r.x;
                    cnt.containerSettings.position.y.value = r.y;
                }
            }

            //Добавить эффект волны
            if (target.timeWaveFactor > 0)
            {
                // The wave delay is spent once, after the first frame's update. The containers
                // hold that first state for timeWaveFactor seconds, the end time moves back by the
                // same amount, and the factor is zeroed so later frames do not wait.
                yield return new WaitForSeconds(target.timeWaveFactor);
                endTime += target.timeWaveFactor;
                target.timeWaveFactor = 0;
            }
        }


        // The saved rects are set back exactly, so the result does not depend on the curve's last
        // value; removing the key lets the next run save fresh values.
        for (int i = 0; i < count; i++)
        {
            XGUIContainer cnt = target.containers[i];
            if (cnt != null)
            {
                cnt.containerSettings.position.SetRect(targetSettings[i]);
            }
        }
        if (AppieranceData.ContainsKey(target))
        {
            AppieranceData.Remove(target);
        }
        fxInProgress = false;
    }

    Dictionary<TargetContainerSettings, List<Color>> AlphaData = new Dictionary<TargetContainerSettings, List<Color>>();
    IEnumerator Alpha(TargetContainerSettings target)
    {
        if (target == null)
        {
            yield break;
        }
        if (target.waitBeforeAction > 0)
        {
            yield return new WaitForSeconds(target.waitBeforeAction);
        }
        float multiplier = target.curveTimeMultiplier > 0 || target.curveTimeMultiplier < 0 ? target.curveTimeMultiplier : 1;
        float timeLenght = target.curve.keys[target.curve.length - 1].time * multiplier;
        float endTime = Time.realtimeSinceStartup + timeLenght;

        int count = target.containers.Count;

        List<Color> targetSettings = new List<Color>();
        for (int i = 0; i < count; i++)
        {
            XGUIContainer cnt = target.containers[i];
            targetSettings.Add(cnt != null ? cnt.guiColor : Color.clear);
        }

        if (!AlphaData.ContainsKey(target))
        {
            AlphaData.Add(target, targetSettings);
        }
        targetSettings = AlphaData[target];

        float currentTime = 0;

        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
            currentTime += Time.deltaTime / multiplier;
            for (int i = 0; i < count; i++)
            {
                XGUIContainer cnt = target.containers[i];
                if (cnt != null)
                {
                    float delta = target.curve.Evaluate(currentTime);

                    // Fades from the current colour at zero alpha toward the saved colour: a saved
                    // alpha of 0.8 at curve value 0.5 gives 0.4, and Color.Lerp clamps curve
                    // values outside 0 to 1.
                    cnt.guiColor = Color.Lerp(new Color(cnt.guiColor.r, cnt.guiColor.g, cnt.guiColor.b, 0), targetSettings[i], delta);
                }
            }

            //Добавить эффект волны
            if (target.timeWaveFactor > 0)
            {
                yield return new WaitForSeconds(target.timeWaveFactor);
                endTime += target.timeWaveFactor;
                target.timeWaveFactor = 0;
            }
        }


        // As in Appierance, the saved colours are put back exactly and the entry's key is removed.
        for (int i = 0; i < count; i++)
        {
            XGUIContainer cnt = target.containers[i];
            if (cnt != null)
            {
                cnt.guiColor = targetSettings[i];
            }
        }
        AlphaData.Remove(target);
        fxInProgress = false;
    }
}
