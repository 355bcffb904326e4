/// <summary>
/// Matchable timer block that keeps its color and shows it in the sprite name, so color 2 selects
/// "timer_bomb_2".
/// </summary>
public class TimerMatchBlock : TimerBlock {

	public override int Color{
		get{
			return color;
		}

		set {
			this.color = value;

			sprite.spriteName = string.Format ("timer_bomb_{0}", color);
		}
	}

	public override bool IsMatchable {
		get {
			return true;
		}
	}

	public override string GetSpriteNameWithColor (int color) {
		return string.Format("timer_bomb_{0}", color);
	}
}
