using UnityEngine;

/// <summary>
/// One card of the "Prefabs/Card" prefab: a GameObject with this script and a UISprite (uiSprite)
/// that shows the back (GameSetting.cardback) or the front (per GameSetting.style). It takes the
/// NGUI messages sent to its GameObject and hands them to its slot.
/// </summary>
public class CardBase : MonoBehaviour
{
    // Even suits are black, odd ones red.
    public enum Suit { spade, heart, club, diamond };

    public enum State { idle, drag, move };

    public class CardData
    {
        public int suit;
        public int rank;
        public bool flip;
    }

    public UISprite uiSprite;
    public Suit suit;
    public int rank;
    public bool flip;
    public State state;
    public int depth { get; private set; }

    CardSlot slot;
    bool dragging;
    Vector3 target;
    float speed;
    float flipTime;
    float shakeTime;
    Vector3 shakeBase;

    const float moveTime = 0.25f;
    const float flipDuration = 0.15f;

    void Awake()
    {
        if (uiSprite == null) uiSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        if (state == State.move)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
            if (transform.localPosition == target) state = State.idle;
        }
        if (flipTime > 0f)
        {
            flipTime -= Time.deltaTime;
            transform.localScale = new Vector3(1f - Mathf.Max(flipTime, 0f) / flipDuration, 1f, 1f);
        }
        if (shakeTime > 0f)
        {
            shakeTime -= Time.deltaTime;
            transform.localPosition = shakeTime > 0f ? shakeBase + new Vector3((int)(shakeTime * 40f) % 2 == 0 ? 6f : -6f, 0f, 0f) : shakeBase;
        }
    }

    public CardData ToCardData()
    {
        return new CardData() { suit = (int)suit, rank = rank, flip = flip };
    }

    /// <summary>
    /// With ani the card turns in over a few frames; the face changes at once either way.
    /// </summary>
    public void Flip(bool flip, bool ani)
    {
        this.flip = flip;
        if (uiSprite != null)
        {
            GameSetting setting = Singleton<GameSetting>.Instance;
            uiSprite.spriteName = flip ? "Card-Front-" + setting.style + "-" + ToString() : setting.cardback;
        }
        flipTime = ani ? flipDuration : 0f;
        transform.localScale = ani ? new Vector3(0f, 1f, 1f) : Vector3.one;
    }

    public void SetSlot(CardSlot slot)
    {
        this.slot = slot;
    }

    public CardSlot GetSourceSlot()
    {
        return slot;
    }

    public void SetDepth(int depth)
    {
        this.depth = depth;
    }

    public void SetPosition(Vector3 pos)
    {
        shakeTime = 0f;
        transform.localPosition = pos;
    }

    public Vector3 GetPosition()
    {
        return transform.localPosition;
    }

    /// <summary>
    /// Slides to pos in moveTime / speedRate seconds and lands exactly on it.
    /// </summary>
    public void MoveTo(Vector3 pos, float speedRate)
    {
        StopShaking();
        target = pos;
        speed = Mathf.Max(Vector3.Distance(GetPosition(), pos), 1f) * speedRate / moveTime;
        state = State.move;
    }

    public void SetIdle()
    {
        state = State.idle;
    }

    public void ShakeCard()
    {
        if (state == State.move) return;
        StopShaking();
        shakeBase = transform.localPosition;
        shakeTime = 0.3f;
    }

    public void StopShaking()
    {
        if (shakeTime <= 0f) return;
        shakeTime = 0f;
        transform.localPosition = shakeBase;
    }

    public bool Dragable()
    {
        return flip && state == State.idle;
    }

    bool Playable()
    {
        return slot != null && !GameControl.gameControl.locked;
    }

    void OnClick()
    {
        if (Playable()) slot.OnTapCard(this);
    }

    void OnDragStart()
    {
        if (!Playable()) return;
        slot.OnDragCard(this);
        dragging = state == State.drag;
    }

    void OnDrag(Vector2 delta)
    {
        if (dragging) slot.OnDraging(this, delta);
    }

    void OnDragEnd()
    {
        if (!dragging) return;
        dragging = false;
        slot.OnDropCard(this);
    }

    public override string ToString()
    {
        string r = rank == 1 ? "A" : rank == 11 ? "J" : rank == 12 ? "Q" : rank == 13 ? "K" : rank.ToString();
        return r + "SHCD"[(int)suit];
    }
}
